// Stand-in for UnityEngine.Debug: log lines to standard output/error; drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives true only in the editor or in a development build.
		/// </summary>
		public static bool isDebugBuild => true;
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
	}
}
