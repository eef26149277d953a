// Stand-in for UnityEngine.Application: paths, platform facts, Quit (ends the host loop), OpenURL (logged).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }
	public enum SystemLanguage { Chinese, English, ChineseSimplified, Unknown }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				// Read from an environment variable, or a saves folder under the working
				// directory, not Unity's per-product folder.
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "saves");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string version => "1.0";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static void Quit()
		{
			EngineHost.SendToAll("OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}
}
