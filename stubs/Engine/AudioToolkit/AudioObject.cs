// Stand-in for the audio toolkit's AudioObject: plays nothing; keeps volume, pitch and the playing and paused state.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	public float volume = 1f;
	public float pitch = 1f;
	public AudioSource primaryAudioSource;
	public AudioSource secondaryAudioSource;

	private string _audioID;
	private bool _playing;
	private bool _paused;

	public string audioID
	{
		get { return _audioID; }
		internal set { _audioID = value; }
	}

	// Delays and fades take no time: the state changes at once.
	public void Play(float delay = 0f)
	{
		_playing = true;
		_paused = false;
	}

	public void Stop(float fadeOutLength = 0f)
	{
		_playing = false;
		_paused = false;
	}

	public void Pause(float fadeOutTime = 0f)
	{
		_paused = _playing;
	}

	public void Unpause(float fadeInTime = 0f)
	{
		_paused = false;
	}

	public bool IsPlaying()
	{
		return _playing && !_paused;
	}

	public bool IsPaused(bool returnTrueIfStillFadingOut = true)
	{
		return _paused;
	}
}
