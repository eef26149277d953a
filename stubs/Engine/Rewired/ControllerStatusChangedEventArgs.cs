// Stand-in for Rewired.ControllerStatusChangedEventArgs: the id and type of a connected or disconnected controller.
namespace Rewired
{
	public class ControllerStatusChangedEventArgs
	{
		public readonly int controllerId;
		public readonly ControllerType controllerType;

		public ControllerStatusChangedEventArgs(int controllerId, ControllerType controllerType)
		{
			this.controllerId = controllerId;
			this.controllerType = controllerType;
		}
	}
}
