/*
 * While TOD_Sky reports day, fades its Light toward the intensity read at Start. Otherwise it
 * fades to zero. A full fade takes fadeTime seconds, since each frame moves lerpTime by deltaTime
 * divided by fadeTime, clamped to 0..1.
 */
using UnityEngine;

public class TOD_LightAtDay : TOD_Light
{
	private float lerpTime;
	private float maxIntensity;

	public float fadeTime = 1f;


	protected void Start()
	{
		maxIntensity = GetIntensity();
		SetIntensity((TOD_Sky.Instance.IsDay) ? maxIntensity : 0f);
	}

	protected void Update()
	{
		int flag = (TOD_Sky.Instance.IsDay) ? 1 : -1;
		lerpTime = Mathf.Clamp01(lerpTime + flag * Time.deltaTime / fadeTime);
		SetIntensity(Mathf.Lerp(0f, maxIntensity, lerpTime));
	}
}
