// Stand-in for the audio toolkit's AudioController: plays nothing; ids are valid when listed in audioIDs (playlists in playlists).
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	// Set by the scene; empty by default, so every id is unknown and Play returns null.
	public List<string> audioIDs = new List<string>();
	public List<string> playlists = new List<string>();

	public static Transform PlaylistParent;

	private static readonly List<AudioObject> s_objects = new List<AudioObject>();
	private static AudioObject s_music;

	public static bool IsValidAudioID(string audioID)
	{
		return Instance != null && Instance.audioIDs.Contains(audioID);
	}

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, null);
	}

	// A new playing object under parent (or at the root), or null for an unknown id.
	public static AudioObject Play(string audioID, Transform parentObj)
	{
		if (!IsValidAudioID(audioID))
			return null;
		return Create(audioID, parentObj);
	}

	private static AudioObject Create(string audioID, Transform parentObj)
	{
		GameObject go = new GameObject("AudioObject " + audioID);
		if (parentObj != null)
			go.transform.SetParent(parentObj, false);
		AudioObject audioObject = go.AddComponent<AudioObject>();
		audioObject.audioID = audioID;
		audioObject.primaryAudioSource = go.AddComponent<AudioSource>();
		audioObject.Play();
		s_objects.RemoveAll(o => o == null);
		s_objects.Add(audioObject);
		return audioObject;
	}

	public static bool Stop(string audioID)
	{
		bool stopped = false;
		foreach (AudioObject o in s_objects)
		{
			if (o != null && o.audioID == audioID && (o.IsPlaying() || o.IsPaused()))
			{
				o.Stop();
				stopped = true;
			}
		}
		return stopped;
	}

	public static bool IsPlaying(string audioID)
	{
		return s_objects.Exists(o => o != null && o.audioID == audioID && o.IsPlaying());
	}

	// One music plays at a time: new music stops the previous one.
	public static AudioObject PlayMusic(string audioID, Transform parentObj, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		if (!IsValidAudioID(audioID))
			return null;
		return PlayAsMusic(audioID, parentObj, volume);
	}

	public static AudioObject PlayMusicPlaylist(string playlistName)
	{
		if (Instance == null || !Instance.playlists.Contains(playlistName))
			return null;
		return PlayAsMusic(playlistName, PlaylistParent, 1f);
	}

	private static AudioObject PlayAsMusic(string audioID, Transform parentObj, float volume)
	{
		if (s_music != null)
			s_music.Stop();
		s_music = Create(audioID, parentObj);
		s_music.volume = volume;
		return s_music;
	}
}
