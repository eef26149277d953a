/*
 * The base playable entry, shared by every kind in an effects group, holds the start delay, the
 * time-scale flag and a hidden label.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace FENRIREX
{
	[Serializable]
	public class TSPlayableObjectDefinition
	{
		[HideInInspector, SerializeField] protected string dynamicName;
		public float startDelay = 0;
		public bool unscaledTime;

		[HideInInspector]
		public bool didSetDefaultValues = false;
		
		/// <summary>
		/// Subclasses call this first, and then set the done flag the owning group checks. Note
		/// that unscaledTime defaults to true here.
		/// </summary>
		public virtual void SetDefaultValues()
		{
			dynamicName			= null;
			startDelay			= 0f;
			unscaledTime		= true;
			this.didSetDefaultValues = true;
		}
		
		internal virtual void UpdateName(int index)
		{
			this.dynamicName	= string.Format("Element ({0})", index);
		}
	}
}
