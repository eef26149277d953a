/*
 * Base for behaviours that drive the AudioSource on the same object, which is fetched in Awake.
 * Setting the volume to zero or less also disables that source.
 */
using UnityEngine;

public abstract class TOD_Audio : MonoBehaviour
{
	private AudioSource audioComponent;


	protected float GetVolume()
	{
		if (audioComponent)
			return audioComponent.volume;
		return 0f;
	}


	protected void SetVolume(float value)
	{
		if (audioComponent)
		{
			audioComponent.volume = value;
			audioComponent.enabled = (value > 0f);
		}
	}


	protected void Awake()
	{
		audioComponent = GetComponent<AudioSource>();
	}
}
