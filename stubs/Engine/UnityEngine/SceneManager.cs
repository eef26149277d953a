// Stand-in for UnityEngine.SceneManagement: scenes by name, built by the builders the host registers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name => m_Name;
		public bool isLoaded => m_Name != null && SceneManager.IsLoaded(m_Name);
		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.transform.parent == null && go.SceneName == m_Name) list.Add(go);
			return list.ToArray();
		}
		public bool Equals(Scene o) => m_Name == o.m_Name;
		public override bool Equals(object o) => o is Scene s && Equals(s);
		public override int GetHashCode() => m_Name == null ? 0 : m_Name.GetHashCode();
	}

	public static class SceneManager
	{
		internal const string DontDestroyScene = "DontDestroyOnLoad";
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<string> s_Loaded = new List<string>();
		static string s_Active = "";
		static string s_Building;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		public static void RegisterSceneBuilder(string name, Action build) { s_Builders[name] = build; }

		internal static string SceneForNewObject => s_Building ?? s_Active;
		internal static bool IsLoaded(string name) => s_Loaded.Contains(name);
		internal static void ResetState() { s_Loaded.Clear(); s_Active = ""; s_Building = null; }

		internal static void MoveToDontDestroy(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.SetSceneName(DontDestroyScene);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			s_Active = scene.name;
			return true;
		}
		/// <summary>
		/// In this stub, a scene is returned under any name, loaded or not, unlike Unity, which
		/// gives an invalid scene when no loaded scene has that name.
		/// </summary>
		public static Scene GetSceneByName(string name) => new Scene(name);

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		/// <summary>
		/// In this stub, the scene is built and sceneLoaded raised before LoadScene returns, unlike
		/// Unity, which completes the load in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!s_Builders.ContainsKey(sceneName)) { Missing(sceneName); return null; }
			var op = new AsyncOperation { Work = () => Load(sceneName, mode) };
			EngineHost.AddOperation(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			if (!IsLoaded(sceneName)) return null;
			var op = new AsyncOperation { Work = () => Unload(sceneName) };
			EngineHost.AddOperation(op);
			return op;
		}

		static void Missing(string name) =>
			Debug.LogError($"No scene named '{name}' is registered, so it is not loaded.");

		static void Load(string name, LoadSceneMode mode)
		{
			if (!s_Builders.TryGetValue(name, out Action build)) { Missing(name); return; }
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineHost.AllGameObjects())
					if (go.transform.parent == null && go.SceneName != DontDestroyScene) EngineHost.DestroyNow(go);
				foreach (string s in s_Loaded.ToArray()) { s_Loaded.Remove(s); sceneUnloaded?.Invoke(new Scene(s)); }
			}
			string previous = s_Building;
			s_Building = name;
			try { build(); }
			finally { s_Building = previous; }
			if (!s_Loaded.Contains(name)) s_Loaded.Add(name);
			if (mode == LoadSceneMode.Single || s_Active == "" || !IsLoaded(s_Active)) s_Active = name;
			sceneLoaded?.Invoke(new Scene(name), mode);
		}

		static void Unload(string name)
		{
			foreach (GameObject go in new Scene(name).GetRootGameObjects()) EngineHost.DestroyNow(go);
			s_Loaded.Remove(name);
			if (s_Active == name) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : "";
			sceneUnloaded?.Invoke(new Scene(name));
		}
	}
}
