// Stand-in for the SteamManager script: Steam is initialised for a signed-in local user; its Update runs the Steam callbacks.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;

	// Nothing in the game places a manager, so the first query creates one that lives across scenes.
	public static bool Initialized
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("SteamManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SteamManager>();
			}
			return true;
		}
	}

	private void Awake()
	{
		if (s_instance == null)
			s_instance = this;
	}

	private void Update()
	{
		if (s_instance == this)
			Steamworks.SteamAPI.RunCallbacks();
	}
}
