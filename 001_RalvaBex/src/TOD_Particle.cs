/*
 * Base for behaviours that scale the emission rate multiplier of the ParticleSystem on the same
 * object. Unlike the audio and light bases, a zero value disables nothing.
 */
using UnityEngine;

public abstract class TOD_Particle : MonoBehaviour
{
	private ParticleSystem particleComponent;


	protected float GetEmission()
	{
		if (particleComponent)
		{
			ParticleSystem.EmissionModule emitter0 = particleComponent.emission;
			return emitter0.rateOverTimeMultiplier;
		}
		return 0f;
	}


	protected void SetEmission(float value)
	{
		if (particleComponent)
		{
			// EmissionModule is a struct that points at the system, so a write through this local
			// copy still changes the particle system.
			ParticleSystem.EmissionModule emitter0 = particleComponent.emission;
			emitter0.rateOverTimeMultiplier = value;
		}
	}


	protected void Awake()
	{
		particleComponent = GetComponent<ParticleSystem>();
	}
}
