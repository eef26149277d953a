/*
 * While TOD_Sky reports night, fades its AudioSource toward the volume read at Start. Otherwise it
 * fades to silence. A full fade takes fadeTime seconds, since each frame moves lerpTime by
 * deltaTime divided by fadeTime, clamped to 0..1.
 */
using UnityEngine;

public class TOD_AudioAtNight : TOD_Audio
{
	private float lerpTime;
	private float maxVolume;

	public float fadeTime = 1f;


	protected void Start()
	{
		maxVolume = GetVolume();
		SetVolume((TOD_Sky.Instance.IsNight) ? maxVolume : 0f);
	}

	protected void Update()
	{
		int flag = (TOD_Sky.Instance.IsNight) ? 1 : -1;
		lerpTime = Mathf.Clamp01(lerpTime + flag * Time.deltaTime / fadeTime);
		SetVolume(Mathf.Lerp(0f, maxVolume, lerpTime));
	}
}
