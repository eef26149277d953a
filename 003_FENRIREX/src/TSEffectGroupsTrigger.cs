using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// Plays effects groups when the code triggers them, each as its trigger settings say: groups
    /// set to trigger manually play forward, and backward too when they also play in reverse.
    /// </summary>
    public class TSEffectGroupsTrigger : MonoBehaviour
    {
        [Serializable]
        public class EffectGroupTrigger
        {
            public TSEffectsGroup effectsGroup;
            public TSEffectGroupTriggerSettings settings;
        }

        public List<EffectGroupTrigger> effectGroups = new List<EffectGroupTrigger>();

        public void Trigger(bool forward)
        {
            for (int i = 0; i < effectGroups.Count; i++)
            {
                TSEffectGroupTriggerSettings settings = effectGroups[i].settings;
                if (settings.GetPlayDirection(TSPlayTween.CustomEventTriggerType.Manual) == true && (forward || settings.alsoPlayReverse))
                {
                    effectGroups[i].effectsGroup.Play(forward);
                }
            }
        }

        public void ResetTweensManual()
        {
            for (int i = 0; i < effectGroups.Count; i++)
            {
                effectGroups[i].effectsGroup.ResetTweensManual();
            }
        }
    }
}
