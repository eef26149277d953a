/*
 * A playable entry that points at a legacy Animation component and labels itself with the
 * component's name and its default clip's name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace FENRIREX
{
	[Serializable]
	public class TSPlayableAnimationObjectDefinition : TSPlayableObjectDefinition
	{
		public UnityEngine.Animation animation;

		/// <summary>
		/// For example, an animation named "Door" with clip "Open" at index 2 gives "Door - Open
		/// (2)". With no clip it gives "Door (2)", and with no animation it gives "Element (2)".
		/// </summary>
		internal override void UpdateName(int index)
		{
			if (this.animation != null)
			{
				if (this.animation.clip != null)
				{
					this.dynamicName	= string.Format("{0} - {1} ({2})", this.animation.name, this.animation.clip.name, index);
				}
				else
				{
					this.dynamicName	= string.Format("{0} ({1})", this.animation.name, index);
				}
			}
			else
			{
				base.UpdateName(index);
			}
		}
	}
}
