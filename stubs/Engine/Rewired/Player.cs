// Stand-in for Rewired.Player: a per-player table of action values that tests set; Down/Up are edges between frames.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		/// <summary>Seconds a button must be held to count as a short press.</summary>
		public const float ShortPressTime = 0.25f;

		private class State
		{
			public float value, before;
			public int frame = -1, shortPressFrame = -1;
			public float pressTime, releaseTime;
		}

		private readonly Dictionary<string, State> actions = new Dictionary<string, State>();

		public int id { get; private set; }
		public readonly ControllerHelper controllers;

		internal Player(int id)
		{
			this.id = id;
			controllers = new ControllerHelper();
			if (id == 0)
				controllers.AddController(ReInput.controllers.keyboard, false);
		}

		/// <summary>Stand-in only: presses or releases the button of an action.</summary>
		public void SetButton(string actionName, bool down)
		{
			SetAxis(actionName, down ? 1f : 0f);
		}

		/// <summary>Stand-in only: sets the value of an action (a button reads as pressed when it is not 0).</summary>
		public void SetAxis(string actionName, float value)
		{
			State a;
			if (!actions.TryGetValue(actionName, out a))
				actions[actionName] = a = new State();
			// Input changes between frames: a value set now is first seen as an edge by the frame that runs next.
			if (a.frame != Time.frameCount + 1)
			{
				a.before = a.value;
				a.frame = Time.frameCount + 1;
			}
			if ((a.value != 0f) != (value != 0f))
			{
				if (value != 0f)
				{
					a.pressTime = Time.unscaledTime;
					a.shortPressFrame = -1;
				}
				else a.releaseTime = Time.unscaledTime;
			}
			a.value = value;
		}

		private State Get(string actionName)
		{
			State a;
			return actions.TryGetValue(actionName, out a) ? a : null;
		}

		public float GetAxis(string actionName)
		{
			State a = Get(actionName);
			return a == null ? 0f : a.value;
		}

		public float GetAxisRaw(string actionName)
		{
			return GetAxis(actionName);
		}

		public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
		{
			return new Vector2(GetAxis(xAxisActionName), GetAxis(yAxisActionName));
		}

		public bool GetButton(string actionName)
		{
			return GetAxis(actionName) != 0f;
		}

		public bool GetButtonDown(string actionName)
		{
			State a = Get(actionName);
			return a != null && a.frame == Time.frameCount && a.value != 0f && a.before == 0f;
		}

		public bool GetButtonUp(string actionName)
		{
			State a = Get(actionName);
			return a != null && a.frame == Time.frameCount && a.value == 0f && a.before != 0f;
		}

		/// <summary>True in the one frame in which a held button reaches ShortPressTime.</summary>
		public bool GetButtonShortPressDown(string actionName)
		{
			State a = Get(actionName);
			if (a == null || a.value == 0f)
				return false;
			if (a.shortPressFrame == -1 && Time.unscaledTime - a.pressTime >= ShortPressTime)
				a.shortPressFrame = Time.frameCount;
			return a.shortPressFrame == Time.frameCount;
		}

		/// <summary>True in the frame a button is released after being held at least ShortPressTime.</summary>
		public bool GetButtonShortPressUp(string actionName)
		{
			State a = Get(actionName);
			return GetButtonUp(actionName) && a.releaseTime - a.pressTime >= ShortPressTime;
		}

		public sealed class ControllerHelper
		{
			private readonly List<Controller> all = new List<Controller>();
			private readonly List<Joystick> joysticks = new List<Joystick>();

			public readonly MapHelper maps = new MapHelper();
			public IList<Joystick> Joysticks { get { return joysticks; } }
			public int joystickCount { get { return joysticks.Count; } }

			internal ControllerHelper() { }

			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (removeFromOtherPlayers)
				{
					foreach (Player p in ReInput.players.Players)
						p.controllers.RemoveController(controller);
				}
				all.Add(controller);
				if (controller is Joystick) joysticks.Add((Joystick)controller);
			}

			public bool RemoveController(Controller controller)
			{
				joysticks.Remove(controller as Joystick);
				return all.Remove(controller);
			}

			public bool RemoveController(ControllerType controllerType, int controllerId)
			{
				return RemoveController(GetController(controllerType, controllerId));
			}

			public Controller GetController(ControllerType controllerType, int controllerId)
			{
				return all.Find(c => c.type == controllerType && c.id == controllerId);
			}

			public Controller GetLastActiveController()
			{
				return all.Count > 0 ? all[all.Count - 1] : null;
			}

			public sealed class MapHelper
			{
				internal MapHelper() { }

				/// <summary>The stand-in has no key bindings: always null.</summary>
				public ActionElementMap GetFirstButtonMapWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps)
				{
					return null;
				}
			}
		}
	}
}
