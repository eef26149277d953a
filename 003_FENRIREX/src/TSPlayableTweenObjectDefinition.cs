/*
 * A playable entry that names a TSTweenFab and sets the tween action and direction to use when the
 * group plays it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace FENRIREX
{
	[Serializable]
	public class TSPlayableTweenObjectDefinition : TSPlayableObjectDefinition
	{
		public AnimationOrTween.TweenAction tweenAction;
		public AnimationOrTween.Direction playDirection;
		public TSTweenFab tweenFab;

		/// <summary>
		/// The base call clears the label and delay and sets the done flag. The tween fields are
		/// then reset to play forward with no fab assigned.
		/// </summary>
		public override void SetDefaultValues()
		{
			base.SetDefaultValues();

			tweenAction			= AnimationOrTween.TweenAction.Play;
			playDirection		= AnimationOrTween.Direction.Forward;
			tweenFab			= null;
		}

		public string TweenFabName { get { return tweenFab.name; } }

		/// <summary>
		/// When a fab is set, the label uses its asset name, for example "FadeIn (3)". Otherwise it
		/// falls back to "Element (3)".
		/// </summary>
		internal override void UpdateName(int index)
		{
			if (this.tweenFab != null)
			{
				this.dynamicName	= string.Format("{0} ({1})", this.tweenFab.name, index);
			}
			else
			{
				base.UpdateName(index);
			}
		}
	}
}
