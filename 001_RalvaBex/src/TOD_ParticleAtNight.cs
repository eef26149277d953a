/*
 * While TOD_Sky reports night, fades its particle emission toward the rate read at Start.
 * Otherwise it fades to zero. A full fade takes fadeTime seconds, since each frame moves lerpTime
 * by deltaTime divided by fadeTime, clamped to 0..1.
 */
using UnityEngine;

public class TOD_ParticleAtNight : TOD_Particle
{
	private float lerpTime;
	private float maxEmission;

	public float fadeTime = 1f;


	protected void Start()
	{
		maxEmission = GetEmission();
		SetEmission((TOD_Sky.Instance.IsNight) ? maxEmission : 0f);
	}

	protected void Update()
	{
		int flag = (TOD_Sky.Instance.IsNight) ? 1 : -1;
		lerpTime = Mathf.Clamp01(lerpTime + flag * Time.deltaTime / fadeTime);
		SetEmission(Mathf.Lerp(0f, maxEmission, lerpTime));
	}
}
