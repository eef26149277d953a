// Stand-in for UnityEngine.Input and KeyCode: no device, so keys read as up and axes as 0.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53,
		Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, T = 116,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F12 = 293
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static float GetAxisRaw(string axisName) { return 0f; }
	}
}
