// Stand-in for UnityEngine.Time: frame times advanced by EngineHost.Frame at a fixed 1/60 s unscaled step.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 60f;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => Step * timeScale;
		public static float unscaledDeltaTime => Step;
		public static float fixedDeltaTime { get; set; } = Step;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; internal set; }
		internal static void Reset() { timeScale = 1f; fixedDeltaTime = Step; time = 0; unscaledTime = 0; frameCount = 0; }
	}
}
