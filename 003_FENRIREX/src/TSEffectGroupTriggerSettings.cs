/*
 * A ScriptableObject asset that maps a fired trigger type to a play direction: true plays forward,
 * false plays in reverse, and null means do not play.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static FENRIREX.TSPlayTween;

namespace FENRIREX
{
	[CreateAssetMenu(menuName = "FENRIREX/TSEffectGroup Trigger Settings", fileName = "TSEffectGroup Trigger Settings")]
	public class TSEffectGroupTriggerSettings : ScriptableObject
	{
		public CustomEventTriggerType triggerCondition;
		public bool alsoPlayReverse;

		public bool? GetPlayDirection(CustomEventTriggerType primaryType, CustomEventTriggerType reverseType)
		{
			// Play
			if (this.triggerCondition == primaryType)
			{
				return true;
			}
			// Play reverse
			else if (this.alsoPlayReverse && this.triggerCondition == reverseType)
			{
				return false;
			}
			// Do not play
			else
			{
				return null;
			}
		}
		
		public bool? GetPlayDirection(CustomEventTriggerType primaryType)
		{
			// Play
			if (this.triggerCondition == primaryType)
			{
				return true;
			}
			// Do not play
			else
			{
				return null;
			}
		}
	}
}
