// Stand-in for Tobii.GameIntegration.Interop: no device is connected.
namespace Tobii.GameIntegration
{
	public static class Interop
	{
		public static bool IsConnected()
		{
			return false;
		}
	}
}
