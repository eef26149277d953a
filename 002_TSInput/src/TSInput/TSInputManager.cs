/*
 * Singleton that keeps the list of game players and their Rewired ids, runs the active controller
 * handler each frame, and shows or clears the controller-lost popups. Awake stores the instance,
 * adds the primary player with id 0, then creates the PC handler, which reads the instance in its
 * constructor. Players join through AddPlayer, which the handler calls. They leave through
 * RemovePlayer, whose OnPlayerRemoved event lets the handler reclaim their joysticks.
 */
using System.Collections.Generic;
using Rewired;

namespace TSInput
{
	public class TSInputManager : SingleSceneSingleton<TSInputManager>
    {
        public const float C_UI_AXIS_DEAD_ZONE = 0.2f;
        
        public delegate void PlayerChangeHandler(GamePlayer gamePlayer);

        public event PlayerChangeHandler OnPlayerAdded;
        
        public event PlayerChangeHandler OnPlayerRemoved;

        /// <summary>
        /// The handler in use; the queries below return defaults while it is null.
        /// </summary>
        private DefaultControllerHandler currentHandler;

        private PCControllerHandler pcControllerHandler;
        public PCControllerHandler PCHandler
        {
	        get
	        {
		        return pcControllerHandler;
	        }
        }

        /// <summary>
        /// The primary player sits at index 0, added in Awake; others are appended by AddPlayer.
        /// </summary>
        internal List<GamePlayer> Players = new List<GamePlayer>();

        public bool CanAddPlayers { get; set; }

        internal GamePlayer PrimaryPlayer { get; private set; }

        protected override void Awake()
        {
            // Set before Initialize, because the handler's constructor subscribes to events
            // through Instance.
            SetInstance(this);

            PrimaryPlayer = new GamePlayer(0, true);
            Players.Add(PrimaryPlayer);

			Initialize();
        }

        public void Initialize()
        {
            currentHandler = pcControllerHandler = new PCControllerHandler();

	        Opencoding.CommandHandlerSystem.CommandHandlers.RegisterCommandHandlers(typeof(TSInputManager));

            CanAddPlayers = true;
        }

        public void ClearNonPrimaryPlayers()
        {
			// Runs backward down to index 1, so the primary player at index 0 is kept and removals
			// do not shift entries not yet visited.
			for (int i = Players.Count - 1; i >= 1; i-- )
	        {
		        RemovePlayer(Players[i].rewiredPlayerId);
	        }
            TSPopup.RemoveMessage(TSPopupPriority.OtherControllerDisconnect);
	    }
        
        private void Update()
        {
            // The handler runs first, so a player who joins this frame is already listed when the
            // leave check below runs.
            if (currentHandler != null)
            {
                currentHandler.Update();
            }
            CheckForDisconnectingPlayersInMainMenu();
        }

        public Rewired.Player GetPrimaryPlayer()
        {
            if (currentHandler == null) { return null; }

            if (PrimaryPlayer == null) { return null; }

            return currentHandler.GetPlayer(PrimaryPlayer.rewiredPlayerId);
        }

        public Rewired.Player GetRewiredPlayer(int playerId)
        {
            if (currentHandler == null) { return null; }
            return currentHandler.GetPlayer(playerId);
        }

        public int AvailablePlayerCount
        {
            get
            {
                if (currentHandler == null) { return 0; };
                return currentHandler.AvailablePlayerCount();
            }
        }

        internal void ShowPrimaryUserControllerConnectionLostMessage()
        {
            TSPopup.PushMessageLocalized(TSPopupPriority.PrimaryControllerDisconnect, "controller_disconnect_default_primary_title", "controller_disconnect_default_primary_message");
        }

		internal void PrimaryUserControllerReconnected()
		{
			TSPopup.RemoveMessage(TSPopupPriority.PrimaryControllerDisconnect);
		}

		internal void ShowOtherUserControllerConnectionLostMessage(int rewiredPlayerId)
		{
			// If adding additional players is not allowed (GameSelect/TeamSelect scenes), show no message.
			if (!CanAddPlayers)
				return;

			string title = TSLocalization.GetTranslation("controller_disconnect_default_secondary_title", false, true);
			string message = TSLocalization.GetTranslation("controller_disconnect_default_secondary_message", false, true);
            string mainMenuBtn = TSLocalization.GetTranslation("controller_disconnect_default_tomainmenu_btn", false, true);

            // This index will start at 0 when referencing player number. However, we need to display this starting with number one.
            // Increment player number by 1 so that it is not referencing the playerIndex
            rewiredPlayerId += 1;

            // The translated message is used as a format string. Example: Rewired id 2 is shown as
            // player 3.
            message = string.Format(message, rewiredPlayerId.ToString());

			// The button closes the popup and then leaves to the main menu.
			TSPopup.PushSingleButtonMessage(TSPopupPriority.OtherControllerDisconnect, title, message, mainMenuBtn, delegate
			{
                TSPopup.RemoveMessage(TSPopupPriority.OtherControllerDisconnect);
                ForceLoadMainMenu();
			});
		}

        private void ForceLoadMainMenu()
        {
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, null);
        }

        /// <summary>
        /// The id is not used; the single other-player popup is cleared whichever player
        /// reconnected.
        /// </summary>
        internal void OtherUserControllerReconnected(int rewiredPlayerId)
		{
			TSPopup.RemoveMessage(TSPopupPriority.OtherControllerDisconnect);
		}

        /// <summary>
        /// While adding is allowed, a non-primary player holding the UIMenu action is removed. At
        /// most one player leaves per frame because of the break.
        /// </summary>
        private void CheckForDisconnectingPlayersInMainMenu()
        {
            if (!CanAddPlayers) { return; }
            for (int i = 0; i < Players.Count; i++)
            {
                GamePlayer gamePlayer = Players[i];
                if(gamePlayer.isPrimaryPlayer) 
                { 
                    continue; 
                }
                Rewired.Player player = GetRewiredPlayer(gamePlayer.rewiredPlayerId);
                if (player != null && player.GetButton("UIMenu"))
                {
                    RemovePlayer(gamePlayer.rewiredPlayerId);
                    break;
                }
            }
        }

        private GamePlayer GetGamePlayerByRewiredId(int rewiredPlayerId)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].rewiredPlayerId == rewiredPlayerId)
                {
                    return Players[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when adding is off or the id is already listed. Otherwise it lists a
        /// non-primary player, raises OnPlayerAdded and returns the same id.
        /// </summary>
        internal int AddPlayer(int rewiredPlayerId)
        {
            if (!CanAddPlayers)
                return -1;

            // if player already exits then don't create another
            bool doesPlayerExist = Players.Exists(p => p.rewiredPlayerId == rewiredPlayerId);
            if(doesPlayerExist)
            {
                return -1;
            }

            GamePlayer gamePlayer = new GamePlayer(rewiredPlayerId, false);
            Players.Add(gamePlayer);
            
            if (OnPlayerAdded != null)
            {
                OnPlayerAdded(gamePlayer);
            }
            
            return rewiredPlayerId;
        }

        /// <summary>
        /// Removes every entry with this id; the index steps back after RemoveAt so the next entry
        /// is not skipped. OnPlayerRemoved fires after each removal, so listeners see the shortened
        /// list.
        /// </summary>
        internal void RemovePlayer(int rewiredPlayerId)
        {
            //find player to remove
            for (int i = 0; i < Players.Count; i++)
            {
                GamePlayer player = Players[i];
                if(player.rewiredPlayerId == rewiredPlayerId)
                {
                    Players.RemoveAt(i--);
                    if(OnPlayerRemoved != null)
                    {
                        OnPlayerRemoved(player);
                    }
                }
            }
        }

	    public bool IsPrimaryUsingController()
	    {
		    if( currentHandler != null )
		    {
			    return currentHandler.IsPrimaryUsingController();
		    }
		    return false;
	    }
	    
	    /// <summary>
	    /// Returns false when there is no handler, while the PC handler itself defaults to true.
	    /// </summary>
	    public bool IsPrimaryUsingKeyboardMouse()
	    {
		    if (currentHandler != null)
		    {
			    return currentHandler.IsPrimaryUsingKeyboardMouse();
		    }
		    return false;
	    }
    }
}
