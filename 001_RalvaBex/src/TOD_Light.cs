/*
 * Base for behaviours that drive the Light on the same object, which is fetched in Awake. Setting
 * the intensity to zero or less also disables that light.
 */
using UnityEngine;

public abstract class TOD_Light : MonoBehaviour
{
	private Light lightComponent;


	protected float GetIntensity()
	{
		if (lightComponent)
			return lightComponent.intensity;
		return 0f;
	}


	protected void SetIntensity(float value)
	{
		if (lightComponent)
		{
			lightComponent.intensity = value;
			lightComponent.enabled = (value > 0f);
		}
	}


	protected void Awake()
	{
		lightComponent = GetComponent<Light>();
	}
}
