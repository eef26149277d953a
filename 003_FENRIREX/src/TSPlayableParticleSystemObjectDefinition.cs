/*
 * Labels the entry with its particle object's name and index, or with the base name while no
 * system is set.
 */
using System;
using UnityEngine;

namespace FENRIREX
{
	[Serializable]
	public class TSPlayableParticleSystemObjectDefinition : TSPlayableObjectDefinition
	{
		public ParticleSystem particleSystem;

		internal override void UpdateName(int index)
		{
			if (this.particleSystem != null)
			{
				// An object "Dust" at index 0 gives "Dust (0)".
				this.dynamicName	= string.Format("{0} ({1})", this.particleSystem.name, index);
			}
			else
			{
				base.UpdateName(index);
			}
		}
	}
}
