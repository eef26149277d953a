/*
 * A ScriptableObject asset that lists the playable entries of one effects group, split by kind:
 * tweens, audio, animations, particle systems and generic entries. Unity calls its hooks.
 * OnValidate refreshes each entry's hidden label from its position. OnBeforeSerialize fills in
 * defaults for entries that have not yet received them, which includes entries newly added in the
 * inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
	[Serializable, CreateAssetMenu(menuName = "FENRIREX/TSEffectsGroup", fileName = "TSEffectsGroup")]
	public class TSEffectsGroupDefinition : ScriptableObject, ISerializationCallbackReceiver
	{
		public List<TSPlayableTweenObjectDefinition> tweens = new List<TSPlayableTweenObjectDefinition>();
		public List<TSPlayableAudioObjectDefinition> audios = new List<TSPlayableAudioObjectDefinition>();
		public List<TSPlayableAnimationObjectDefinition> animations = new List<TSPlayableAnimationObjectDefinition>();
		public List<TSPlayableParticleSystemObjectDefinition> particleSystems = new List<TSPlayableParticleSystemObjectDefinition>();
		public List<TSPlayableObjectDefinition> customs = new List<TSPlayableObjectDefinition>();
		
		[HideInInspector]
		public Guid editorGuid = Guid.NewGuid();
		
		
		/// <summary>
		/// Each list is numbered on its own, so indices restart at zero per kind; a tween and an
		/// audio entry can both be labelled "(0)". The labels come from each entry's UpdateName
		/// override.
		/// </summary>
		public void OnValidate()
		{
			if (Application.isEditor)
			{
				for (int i = 0; i < this.tweens.Count; i++)
				{
					this.tweens[i].UpdateName(i);
				}
				for (int i = 0; i < this.audios.Count; i++)
				{
					this.audios[i].UpdateName(i);
				}
				for (int i = 0; i < this.animations.Count; i++)
				{
					this.animations[i].UpdateName(i);
				}
				for (int i = 0; i < this.particleSystems.Count; i++)
				{
					this.particleSystems[i].UpdateName(i);
				}
				for (int i = 0; i < this.customs.Count; i++)
				{
					this.customs[i].UpdateName(i);
				}
			}
		}
		
		
		
		/// <summary>
		/// The didSetDefaultValues guard makes SetDefaultValues run at most once per entry. Without
		/// it, every save would reset delays, time flags and tween settings back to their defaults.
		/// </summary>
		public void OnBeforeSerialize()
		{
			for (int i = 0; i < this.tweens.Count; i++)
			{
				if (this.tweens[i].didSetDefaultValues == false)
				{
					this.tweens[i].SetDefaultValues();
				}
			}
			for (int i = 0; i < this.audios.Count; i++)
			{
				if (this.audios[i].didSetDefaultValues == false)
				{
					this.audios[i].SetDefaultValues();
				}
			}
			for (int i = 0; i < this.animations.Count; i++)
			{
				if (this.animations[i].didSetDefaultValues == false)
				{
					this.animations[i].SetDefaultValues();
				}
			}
			for (int i = 0; i < this.particleSystems.Count; i++)
			{
				if (this.particleSystems[i].didSetDefaultValues == false)
				{
					this.particleSystems[i].SetDefaultValues();
				}
			}
			for (int i = 0; i < this.customs.Count; i++)
			{
				if (this.customs[i].didSetDefaultValues == false)
				{
					this.customs[i].SetDefaultValues();
				}
			}
		}
		
		/// <summary>
		/// Nothing is rebuilt after loading, but the interface still needs this method.
		/// </summary>
		public void OnAfterDeserialize()
		{
		}
	}
}
