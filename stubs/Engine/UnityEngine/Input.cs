// Stand-in for UnityEngine.Input and KeyCode: no device, so keys read as up and axes as 0.
namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, T,
		F1, F2, F3, F4, F5, F6, F7, F12
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static float GetAxisRaw(string axisName) { return 0f; }
	}
}
