// Stand-in for Rewired.ReInput: a fixed set of players, a keyboard, and joysticks that tests connect and disconnect (raising the events).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public static class ReInput
	{
		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public static readonly ControllerHelper controllers = new ControllerHelper();
		public static readonly PlayerHelper players = new PlayerHelper();

		/// <summary>Stand-in only: raises ControllerConnectedEvent; a joystick is added to the controllers first.</summary>
		public static void RaiseControllerConnected(ControllerType type, int id)
		{
			if (type == ControllerType.Joystick && controllers.GetJoystick(id) == null) controllers.joysticks.Add(new Joystick(id));
			if (ControllerConnectedEvent != null) ControllerConnectedEvent(new ControllerStatusChangedEventArgs(id, type));
		}

		/// <summary>Stand-in only: raises ControllerDisconnectedEvent; a joystick is removed from the controllers first.</summary>
		public static void RaiseControllerDisconnected(ControllerType type, int id)
		{
			if (type == ControllerType.Joystick) controllers.joysticks.Remove(controllers.GetJoystick(id));
			if (ControllerDisconnectedEvent != null) ControllerDisconnectedEvent(new ControllerStatusChangedEventArgs(id, type));
		}

		// Stand-in only, called by EngineHost.Reset: forgets the listeners and action tables of the last run
		// (a joystick stays plugged in until a test unplugs it).
		internal static void Reset()
		{
			ControllerConnectedEvent = null;
			ControllerDisconnectedEvent = null;
			for (int i = 0; i < players.Players.Count; i++) players.Players[i] = new Player(i);
		}

		public sealed class PlayerHelper
		{
			private readonly List<Player> all = Enumerable.Range(0, 4).Select(i => new Player(i)).ToList();

			public IList<Player> Players { get { return all; } }
			public int playerCount { get { return all.Count; } }

			public Player GetPlayer(int playerId)
			{
				return playerId >= 0 && playerId < all.Count ? all[playerId] : null;
			}
		}

		public sealed class ControllerHelper
		{
			internal readonly Keyboard keyboard = new Keyboard();
			internal readonly List<Joystick> joysticks = new List<Joystick>();

			public IList<Joystick> Joysticks { get { return joysticks; } }
			public int joystickCount { get { return joysticks.Count; } }

			public Joystick GetJoystick(int joystickId)
			{
				return joysticks.Find(j => j.id == joystickId);
			}

			public Controller GetController(ControllerType controllerType, int controllerId)
			{
				if (controllerType == ControllerType.Joystick) return GetJoystick(controllerId);
				return controllerType == ControllerType.Keyboard && controllerId == keyboard.id ? keyboard : null;
			}

			// The last connected joystick counts as the last active one.
			public Controller GetLastActiveController(ControllerType controllerType)
			{
				if (controllerType == ControllerType.Joystick) return joysticks.Count > 0 ? joysticks[joysticks.Count - 1] : null;
				return controllerType == ControllerType.Keyboard ? keyboard : null;
			}
		}
	}
}
