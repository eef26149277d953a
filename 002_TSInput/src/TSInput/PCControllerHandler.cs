/*
 * Assigns joysticks to Rewired players on PC and tracks them through connects, disconnects and
 * player removal. Three pools drive it: free Rewired players in a SortedList keyed by id, free
 * joysticks in availableDevices, and owned joysticks in playerControllerConnection, while
 * boundedList holds one binding for each player in the game. The constructor hooks the Rewired
 * connection events and the manager's player-removed event, fills the pools, then binds player 0
 * as primary. Each Update, a free joystick that gives input goes to player 0 if it has no
 * joystick, or else to the lowest-id free player registered through TSInputManager.AddPlayer. The
 * icon set then follows player 0's last active controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using Rewired;

namespace TSInput
{
    public sealed class PCControllerHandler : DefaultControllerHandler
    {
	    /// <summary>
	    /// Game time until which CheckForNewPlayers does nothing. It is set one second ahead when a
	    /// player is removed, so a joystick just returned to the pool is not claimed again at once.
	    /// </summary>
	    private float removedWaitTimeStamp;
	    
        /// <summary>
        /// One binding for each Rewired player currently in the game. GetPlayer searches only this
        /// list, so a free player is never returned.
        /// </summary>
        private List<PCControllerHandler.InputBinding> boundedList = new List<InputBinding>();

        /// <summary>
        /// Joysticks owned by a player. A record stays here with IsConnected false while unplugged,
        /// so that a reconnect can restore the same owner.
        /// </summary>
        private List<PCControllerHandler.RewiredController> playerControllerConnection = new List<RewiredController>();

        /// <summary>
        /// Free Rewired players keyed by id. Because the list is sorted, GetByIndex(0) yields the
        /// lowest free id. Example: with players 0 to 3 and player 0 holding a joystick, the next
        /// new player is 1.
        /// </summary>
        private SortedList availablePlayers = new SortedList();

        /// <summary>
        /// Joysticks owned by nobody; these are the candidates that CheckForNewPlayers polls for
        /// input.
        /// </summary>
        private List<PCControllerHandler.RewiredController> availableDevices = new List<RewiredController>();

        public PCControllerHandler()
        {
            ReInput.ControllerConnectedEvent += OnControllerConnected;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
            TSInputManager.OnPlayerRemoved += OnLocalPlayerRemoved;
            // The two setup calls must run in this order, since the primary setup removes player 0
            // and its joystick from the pools filled first.
            SetupAvailablePlayersAndDevices();
            SetupPrimaryPlayerAndDevice();
        }

        private void SetupAvailablePlayersAndDevices()
        {
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                // Every Rewired player starts as free, player 0 included. Player 0 leaves the pool
                // once it is given a joystick.
                availablePlayers.Add(ReInput.players.Players[i].id, ReInput.players.Players[i]);
            }

            for (int i = 0; i < ReInput.controllers.joystickCount; i++)
            {
                Joystick j = ReInput.controllers.Joysticks[i];
                // Every joystick present at start is recorded as free and connected; the primary
                // setup may then take one out.
                availableDevices.Add(new PCControllerHandler.RewiredController(j.id, j.type, null, true));
            }
        }

        /// <summary>
        /// Always adds the primary binding for player 0. Only when Rewired reports a last active
        /// joystick does player 0 leave the free pool and claim that joystick; otherwise it stays
        /// free until CheckForNewPlayers hands it one.
        /// </summary>
        public void SetupPrimaryPlayerAndDevice()
        {
	        Controller lastActiveController = ReInput.controllers.GetLastActiveController(ControllerType.Joystick);
            bool useKeyboard = true;

            InputBinding inputBinding = new InputBinding();
            inputBinding.isPrimaryUser = true;
	        inputBinding.usesKeyboard = useKeyboard;
            inputBinding.rewiredPlayer = ReInput.players.GetPlayer(0);

            if (lastActiveController != null)
            {
                if (availablePlayers.ContainsKey(inputBinding.rewiredPlayer.id))
                {
                    availablePlayers.Remove(inputBinding.rewiredPlayer.id);
                }

                // Guards against adding the same controller to the player twice.
                if (inputBinding.rewiredPlayer.controllers.GetController(lastActiveController.type, lastActiveController.id) == null)
                {
                    inputBinding.rewiredPlayer.controllers.AddController(lastActiveController, true);
                }

                PCControllerHandler.RewiredController deviceToConnect = null;
                for (int i = 0; i < availableDevices.Count; i++)
                {
                    if (availableDevices[i].ControllerId == lastActiveController.id)
                    {
                        deviceToConnect = availableDevices[i];
                        availableDevices.RemoveAt(i);
                        break;
                    }
                }

                // If the joystick was not in the free pool, a new record is made so it is still
                // tracked as owned.
                if(deviceToConnect == null)
                {
                    deviceToConnect = new RewiredController(lastActiveController.id, lastActiveController.type, inputBinding.rewiredPlayer, true);
                }
                AddToPlayerControllerConnection(deviceToConnect, inputBinding.rewiredPlayer, deviceToConnect.ControllerId);
            }

            boundedList.Add(inputBinding);
        }

        /// <summary>
        /// Runs on the manager's OnPlayerRemoved event. It returns the player to the free pool,
        /// moves every joystick the player held back to the free devices, then drops its binding.
        /// </summary>
        private void OnLocalPlayerRemoved(GamePlayer player)
        {
            for (int i = 0; i < boundedList.Count; i++)
            {
                if (boundedList[i].rewiredPlayer != null && boundedList[i].rewiredPlayer.id == player.rewiredPlayerId)
                {
                    Rewired.Player awaitingPlayer = ReInput.players.GetPlayer(player.rewiredPlayerId);
                    if (!availablePlayers.ContainsKey(player.rewiredPlayerId))
                    {
                        availablePlayers.Add(awaitingPlayer.id, awaitingPlayer);
                    }

                    //set the associated controllers back into the available.
                    if (awaitingPlayer.controllers.joystickCount > 0)
                    {
                        // Loops on the live count because each RemoveController below shrinks the
                        // player's joystick list, so index 0 is always the next one.
                        while (awaitingPlayer.controllers.Joysticks.Count > 0)
                        {
                            Joystick joystick = awaitingPlayer.controllers.Joysticks[0];
                            Predicate<RewiredController> predicate = rc => rc.ControllerId == joystick.id;
                            RewiredController controllerConnected = playerControllerConnection.Find(predicate);
                            // The record moves from the owned list to the free list with its owner
                            // cleared, so it can be claimed by the next player who presses.
                            playerControllerConnection.Remove(controllerConnected);
                            controllerConnected.ConnectedToPlayer = null;
                            availableDevices.Add(controllerConnected);
                            awaitingPlayer.controllers.RemoveController(joystick);
                        }
                    }

                    boundedList.RemoveAt(i);
	                removedWaitTimeStamp = Time.time + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Linear search of the bindings. It returns null for an id that has no binding, even if
        /// Rewired knows the player.
        /// </summary>
        public override Player GetPlayer(int rewiredPlayerId)
        {
            for (int i = 0; i < boundedList.Count; i++)
            {
                if (boundedList[i].rewiredPlayer.id == rewiredPlayerId)
                {
                    return boundedList[i].rewiredPlayer;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Counts free Rewired players, including player 0 while it has no joystick.
        /// </summary>
        public override int AvailablePlayerCount()
        {
            return availablePlayers.Count;
        }

        /// <summary>
        /// Handles only joysticks. A joystick whose owned record is marked unplugged is handed back
        /// to that owner, and the matching disconnect popup is cleared. Any other joystick joins
        /// the free pool as a new record.
        /// </summary>
        private void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            if (args.controllerType != ControllerType.Joystick) { return; }
            bool connected = false;
            for (int i = 0; i < playerControllerConnection.Count; i++)
            {
                var connection = playerControllerConnection[i];
                if (connection.ControllerId == args.controllerId && !connection.IsConnected)
                {
                    connection.IsConnected = true;

                    Joystick j = ReInput.controllers.GetJoystick(args.controllerId);
                    if (connection.ConnectedToPlayer.controllers.GetController(j.type, j.id) == null)
                    {
                        connection.ConnectedToPlayer.controllers.AddController(j, true);
                    }
                    // reconnect logic

                    Predicate<InputBinding> predicate = ib => ib.rewiredPlayer.id == connection.ConnectedToPlayer.id;
                    InputBinding bindingFound = boundedList.Find(predicate);
                    // When the owner has no binding, connected stays false, so the joystick is
                    // also listed as free below.
                    if (bindingFound != null)
                    {
                        if (bindingFound.isPrimaryUser)
                        {
                            PrimaryUserControllerReconnected();
                        }
                        else
                        {
                            OtherUserControllerReconnected(connection.ConnectedToPlayer.id);
                        }
                        connected = true;
                    }
                }
            }

            if (!connected)
            {
                availableDevices.Add(new RewiredController(args.controllerId, args.controllerType, null, true));
            }
        }

        /// <summary>
        /// Handles only joysticks. It stops at the first binding whose player owns a record for
        /// this controller id: it shows that user's lost-controller popup, marks the record
        /// unplugged and detaches the joystick from the player, keeping the record for
        /// reconnection. A free joystick that is unplugged is simply dropped from the free pool.
        /// </summary>
        private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            if (args.controllerType != ControllerType.Joystick) { return; }

            for (int i = 0; i < boundedList.Count; i++)
            {
                if (boundedList[i].rewiredPlayer == null) { continue; }

                bool matchingControllerFound = false;
                for (int j = 0; j < playerControllerConnection.Count; j++)
                {
                    if (playerControllerConnection[j].ControllerId != args.controllerId)
                    {
                        continue;
                    }

                    if (playerControllerConnection[j].ConnectedToPlayer == boundedList[i].rewiredPlayer)
                    {
                        if (boundedList[i].isPrimaryUser)
                        {
                           ShowPrimaryUserControllerConnectionLostMessage();
                        }
                        else
                        {
                            ShowOtherUserControllerConnectionLostMessage(boundedList[i].rewiredPlayer.id);
                        }

                        playerControllerConnection[j].IsConnected = false;
                        Player.ControllerHelper controllers = boundedList[i].rewiredPlayer.controllers;
                        controllers.RemoveController(args.controllerType, args.controllerId);

                        matchingControllerFound = true;
                        break;
                    }
                }
                
                if (matchingControllerFound)
                {
                    break;
                }
            }

            int foundId = availableDevices.FindIndex(d => d.ControllerId == args.controllerId);
            if(foundId != -1)
            {
                availableDevices.RemoveAt(foundId);
            }
        }
        
        /// <summary>
        /// Called each frame by the manager; new players are detected before the icon set is
        /// refreshed.
        /// </summary>
        public override void Update()
        {
            CheckForNewPlayers();
            UpdateActiveIconPlatform();
        }

	    /// <summary>
	    /// Used to notify FENRIREXIconPlatform that control platform type changed.
	    /// </summary>
	    private FENRIREXIconPlatformTypes? previousPlatformType = null;
	    /// <summary>
	    /// Only player 0's last active controller picks the icon set. FENRIREXIconPlatform is told
	    /// only when the type changes. previousPlatformType starts null, so the first ready frame
	    /// always pushes a type.
	    /// </summary>
	    private void UpdateActiveIconPlatform()
	    {
		    if (FENRIREXIconPlatform.Instance == null || !FENRIREXIconPlatform.Instance.IsReady)
		    {
			    return;
		    }
            
		    // GetPlayer is null when player 0 has no binding; in that case the icon set is left as
		    // it is.
		    Player primaryPlayer = GetPlayer(0);
		    if (primaryPlayer != null )
		    {
			    FENRIREXIconPlatformTypes platformType = FENRIREXIconPlatformTypes.PC;
			    
				// Set to console if the player's controller was changed to any type of joystick.
				Controller lastActiveController = primaryPlayer.controllers.GetLastActiveController();
			    if (lastActiveController != null )
			    {
				    if ( lastActiveController.type == ControllerType.Joystick ||
				         lastActiveController.type == ControllerType.Custom )		// Custom type 'catches' some xbox and playstation controller's (those not configured) so need to check them.
				    {
					    platformType = FENRIREXIconPlatformTypes.Console;
				    }
			    }
			    
			    // If type changed then update all icons to new platform icon set.
			    if (!previousPlatformType.HasValue || previousPlatformType.Value != platformType )
			    {
				    FENRIREXIconPlatform.UpdatePlatformType(platformType);
				    previousPlatformType = platformType;
			    }
		    }
	    }

        /// <summary>
        /// Counts as input either a button pressed this frame or, for joysticks, any axis at least
        /// half way from center. Example: an axis at 0.3 is ignored and one at -0.6 counts. A null
        /// controller counts as no input.
        /// </summary>
        private bool DidControllerGiveInput(Controller controller)
        {
            if (controller == null) { return false; }

            bool buttonPressed = controller.GetAnyButtonDown();

            if (!buttonPressed)
            {
                if (controller.type == ControllerType.Joystick)
                {
                    Joystick joystick = controller as Joystick;
                    if (joystick != null)
                    {
                        for (int i = 0; i < joystick.axisCount; i++)
                        {
                            float value = joystick.Axes[i].value;
                            if (value <= -0.5f || value >= 0.5f)
                            {
                                buttonPressed = true;
                                break;
                            }
                        }
                    }
                }
            }

            return buttonPressed;
        }

        /// <summary>
        /// Runs only after the removal pause and while a free Rewired player exists. The first free
        /// joystick with input goes to player 0 if player 0 has no joystick, which also clears the
        /// primary disconnect popup. Otherwise, if adding is allowed, it goes to the lowest-id free
        /// player.
        /// </summary>
        private void CheckForNewPlayers()
        {
	        if (removedWaitTimeStamp > Time.time)
	        {
		        return;
	        }
            if (availablePlayers.Count == 0) { return; }

            // Check if they are interacting
            for (int i = 0; i < availableDevices.Count; i++)
            {
                PCControllerHandler.RewiredController availableController = availableDevices[i];
                Controller controller = ReInput.controllers.GetController(availableController.ControllerType, availableController.ControllerId);
                bool buttonPressed = DidControllerGiveInput(controller);
                if (buttonPressed)
                {
                    // Check if joystick is being used.
                    Player player = GetPlayer(0);
                    if (player != null && player.controllers.joystickCount == 0)
                    {
                        // Add this device to the primary user.
                        if (player.controllers.GetController(controller.type, controller.id) == null)
                        {
                            player.controllers.AddController(controller, true);
                        }
                        availablePlayers.Remove(player.id);
                        availableDevices.Remove(availableController);
                        AddToPlayerControllerConnection(availableController, player, controller.id);
                        PrimaryUserControllerReconnected();
                        return;
                    }

                    // When adding is off, polling stops for this frame and the device stays free.
                    if (!TSInputManager.CanAddPlayers)
                        return;
                    
                    // The player leaves the pool before AddPlayer so it cannot be picked twice;
                    // AddPlayerCallBack puts it back if AddPlayer returned -1.
                    Player awaitingPlayer = availablePlayers.GetByIndex(0) as Player;
                    availablePlayers.Remove(awaitingPlayer.id);
                    int newPlayerId = TSInputManager.AddPlayer(awaitingPlayer.id);
                    // Only on success is the joystick attached and moved to the owned list; on -1
                    // it stays free.
                    if (newPlayerId != -1)
                    {
                        if (awaitingPlayer.controllers.GetController(controller.type, controller.id) == null)
                        {
                            awaitingPlayer.controllers.AddController(controller, true);
                        }
                        availableDevices.Remove(availableController);
                        AddToPlayerControllerConnection(availableController, awaitingPlayer, controller.id);
                    }
                    AddPlayerCallBack(awaitingPlayer, newPlayerId);
                }
            }
        }

        /// <summary>
        /// Marks the record as owned and plugged in. It replaces any owned record with the same
        /// controller id, so after this call each id appears once in the owned list.
        /// </summary>
        private void AddToPlayerControllerConnection(RewiredController availableDevice, Player availablePlayer, int controllerId)
        {
            availableDevice.ConnectedToPlayer = availablePlayer;
            availableDevice.IsConnected = true;
            int index = playerControllerConnection.FindIndex(pc => pc.ControllerId == controllerId);
            if (index != -1)
            {
                playerControllerConnection[index] = availableDevice;
            }
            else
            {
                playerControllerConnection.Add(availableDevice);
            }
        }

        /// <summary>
        /// With -1 the player goes back to the free pool. Otherwise a non-primary binding is added
        /// for the returned id, and since isPrimaryUser is false, the other-user reconnection call
        /// runs and clears that popup.
        /// </summary>
        private void AddPlayerCallBack(Rewired.Player awaitingPlayer, int rewiredPlayerId)
        {
            if (rewiredPlayerId == -1)
            {
                availablePlayers.Add(awaitingPlayer.id, awaitingPlayer);
                return;
            }

            InputBinding inputBinding = new InputBinding();
            inputBinding.rewiredPlayer = ReInput.players.GetPlayer(rewiredPlayerId);
            inputBinding.isPrimaryUser = false;
            boundedList.Add(inputBinding);

            if (inputBinding.isPrimaryUser)
            {
                PrimaryUserControllerReconnected();
            }
            else
            {
                OtherUserControllerReconnected(inputBinding.rewiredPlayer.id);
            }
        }

        /// <summary>
        /// True when player 0's last active controller is a joystick or the Custom type. False when
        /// there is no player 0 binding or no last active controller.
        /// </summary>
        public override bool IsPrimaryUsingController()
        {
			Player primaryPlayer = GetPlayer(0);
			if (primaryPlayer != null)
			{
				Controller lastActiveController = primaryPlayer.controllers.GetLastActiveController();
				if (lastActiveController != null)
				{
					return lastActiveController.type == ControllerType.Joystick || lastActiveController.type == ControllerType.Custom;
				}
			}
			return false;
        }

        /// <summary>
        /// Unlike IsPrimaryUsingController, this falls back to true both when there is no player 0
        /// binding and when there is no last active controller.
        /// </summary>
        public override bool IsPrimaryUsingKeyboardMouse()
        {
			Player primaryPlayer = GetPlayer(0);
			if (primaryPlayer != null)
			{
				Controller lastActiveController = primaryPlayer.controllers.GetLastActiveController();
				if (lastActiveController != null)
				{
					return lastActiveController.type == ControllerType.Keyboard || lastActiveController.type == ControllerType.Mouse;
				}
			}
			return true;    // if GetPlayer is null, then setup hasn't happened yet. in this case it can be assumed that the system will default to mouse and keyboard.
        }

        /// <summary>
        /// Ties a Rewired player to whether it is the primary user; usesKeyboard is set only for
        /// the primary binding.
        /// </summary>
        private class InputBinding
        {
            public Rewired.Player rewiredPlayer;
            public bool usesKeyboard;
            public bool isPrimaryUser;
        }

        /// <summary>
        /// Record of one controller: its type and id, the Rewired player that owns it (null while
        /// free), and whether it is plugged in.
        /// </summary>
        public class RewiredController
        {
            public ControllerType ControllerType;
            public int ControllerId;
            public Player ConnectedToPlayer;
            public bool IsConnected;

            public RewiredController(int controllerId, ControllerType type, Player player, bool isConnected)
            {
                ControllerId = controllerId;
                ControllerType = type;
                ConnectedToPlayer = player;
                IsConnected = isConnected;
            }
        }
    }
}
