// Stand-in for Opencoding.Console.DebugConsole: the on-screen console, never shown.
namespace Opencoding.Console
{
	public static class DebugConsole
	{
		public static bool IsVisible { get { return false; } }
	}
}
