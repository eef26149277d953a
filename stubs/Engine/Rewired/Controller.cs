// Stand-in for Rewired's controllers (Controller, ControllerWithAxes, Joystick, Keyboard) and ControllerType: plain values; no button or axis is ever pressed.
using System.Collections.Generic;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick,
		Custom
	}

	public abstract class Controller
	{
		public int id { get; protected set; }
		public ControllerType type { get; protected set; }

		public bool GetAnyButtonDown()
		{
			return false;
		}
	}

	public abstract class ControllerWithAxes : Controller
	{
		public class Axis
		{
			public float value { get; internal set; }
		}

		private readonly List<Axis> axes = new List<Axis>();

		public IList<Axis> Axes { get { return axes; } }
		public int axisCount { get { return axes.Count; } }
	}

	public sealed class Joystick : ControllerWithAxes
	{
		internal Joystick(int id)
		{
			this.id = id;
			type = ControllerType.Joystick;
		}
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard()
		{
			type = ControllerType.Keyboard;
		}
	}
}
