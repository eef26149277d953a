/*
 * Play resets the per-play state, queues every entry of the definition with an absolute start time
 * and starts those already due. Update then polls each frame, starting entries as their times pass
 * and checking the tracked fabs. The waiting list and the playing fab list carry a play between
 * these calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace FENRIREX
{
    /// <summary>
    /// Plays a TSEffectsGroupDefinition. Each entry starts after its startDelay (in real time when
    /// it says so): tweens through their TSTweenFab, sounds through FENRIREXSettings, animations
    /// and particle systems directly. Played backward, sounds, animations and particles stop.
    /// onFinished is raised once no entry is waiting and every tween fab played has finished.
    /// </summary>
    public class TSEffectsGroup : MonoBehaviour
    {
        [Serializable]
        public class EffectSettings
        {
            [Tooltip("Whether the tweens restart when played. If not, they continue from where they are.")]
            public TSPlayTween.ResetOnPlay onActivation = TSPlayTween.ResetOnPlay.ContinueFromCurrent;
        }

        private struct WaitingEntry
        {
            public TSPlayableObjectDefinition definition;
            /// <summary>
            /// The start delay added to the clock the definition uses, so it is compared only with
            /// Now of that definition.
            /// </summary>
            public float startTime;
        }

        public TSEffectsGroupDefinition definition;

        [Tooltip("Made active when a tween plays; this object when not set.")]
        public GameObject tweenTarget;

        public EffectSettings effectSettings = new EffectSettings();

        public UnityEvent onFinished = new UnityEvent();

        /// <summary>
        /// Set by the tween fabs: whether this play activated the target, and how many tweens it
        /// started.
        /// </summary>
        [HideInInspector]
        public bool activated;
        [HideInInspector]
        public int mActive;

        private readonly List<WaitingEntry> waiting = new List<WaitingEntry>();
        private readonly List<TSTweenFab> playingFabs = new List<TSTweenFab>();
        private bool forward;
        private bool isPlaying;

        public bool IsPlaying
        {
            get { return isPlaying; }
        }

        public void Play(bool forward = true)
        {
            // A missing target is filled in on the first Play and kept afterward.
            if (tweenTarget == null)
            {
                tweenTarget = gameObject;
            }

            this.forward = forward;
            activated = false;
            mActive = 0;
            // A Play during a running play drops entries not yet started and stops tracking fabs
            // already playing, so onFinished follows the newest play.
            waiting.Clear();
            playingFabs.Clear();
            isPlaying = true;

            // Without a definition nothing is queued, so the next Update raises onFinished at
            // once.
            if (definition != null)
            {
                // Tweens are queued first, so entries due in the same frame start in this order of
                // kinds.
                Wait(definition.tweens);
                Wait(definition.audios);
                Wait(definition.animations);
                Wait(definition.particleSystems);
            }

            // Entries with a zero or negative delay start within this call, before any Update.
            StartDueEntries();
        }

        /// <summary>
        /// Puts every tween back to its start and forgets what was playing; onFinished is not
        /// raised.
        /// </summary>
        public void ResetTweensManual()
        {
            isPlaying = false;
            activated = false;
            mActive = 0;
            waiting.Clear();
            playingFabs.Clear();

            if (definition == null)
            {
                return;
            }

            // Only tweens are reset and null fabs are skipped; started sounds, animations and
            // particle systems are not touched.
            for (int i = 0; i < definition.tweens.Count; i++)
            {
                if (definition.tweens[i].tweenFab != null)
                {
                    definition.tweens[i].tweenFab.ResetTween();
                }
            }
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }

            // Starting due entries before the finish check means an entry due this frame is
            // tracked before the group can finish.
            StartDueEntries();

            if (waiting.Count > 0)
            {
                return;
            }

            // Fabs started with an action other than Play were never added, so they never hold the
            // group open.
            for (int i = 0; i < playingFabs.Count; i++)
            {
                if (!playingFabs[i].IsFinished)
                {
                    return;
                }
            }

            isPlaying = false;
            onFinished.Invoke();
        }

        /// <summary>
        /// Start times are fixed at Play: with Time.time at 10 and a delay of 0.5, the entry starts
        /// on the first frame at or after 10.5.
        /// </summary>
        private void Wait<T>(List<T> definitions) where T : TSPlayableObjectDefinition
        {
            for (int i = 0; i < definitions.Count; i++)
            {
                WaitingEntry entry = new WaitingEntry();
                entry.definition = definitions[i];
                entry.startTime = Now(definitions[i]) + definitions[i].startDelay;
                waiting.Add(entry);
            }
        }

        private void StartDueEntries()
        {
            for (int i = 0; i < waiting.Count; i++)
            {
                if (Now(waiting[i].definition) >= waiting[i].startTime)
                {
                    TSPlayableObjectDefinition definition = waiting[i].definition;
                    // Stepping i back after RemoveAt makes the loop check the entry that shifted
                    // into this slot.
                    waiting.RemoveAt(i--);
                    StartEntry(definition);
                }
            }
        }

        private void StartEntry(TSPlayableObjectDefinition definition)
        {
            // An entry of any other definition type leaves the queue without effect.
            if (definition is TSPlayableTweenObjectDefinition)
            {
                TSPlayableTweenObjectDefinition tween = (TSPlayableTweenObjectDefinition)definition;
                // Init runs every time the entry starts, giving the fab this group and the entry's
                // own direction before it plays.
                tween.tweenFab.Init(this, tween.playDirection);
                tween.tweenFab.PlayInternal(tween.tweenAction, forward);

                // Only a played tween ends; the other actions take effect at once.
                if (tween.tweenAction == AnimationOrTween.TweenAction.Play)
                {
                    playingFabs.Add(tween.tweenFab);
                }
            }
            else if (definition is TSPlayableAudioObjectDefinition)
            {
                string audioName = ((TSPlayableAudioObjectDefinition)definition).audioName;
                if (forward)
                {
                    FENRIREXSettings.PlayAudioByStringEffect(audioName);
                }
                else
                {
                    FENRIREXSettings.StopAudioByStringEffect(audioName);
                }
            }
            else if (definition is TSPlayableAnimationObjectDefinition)
            {
                Animation animation = ((TSPlayableAnimationObjectDefinition)definition).animation;
                if (forward)
                {
                    animation.Play();
                }
                else
                {
                    animation.Stop();
                }
            }
            else if (definition is TSPlayableParticleSystemObjectDefinition)
            {
                ParticleSystem particleSystem = ((TSPlayableParticleSystemObjectDefinition)definition).particleSystem;
                if (forward)
                {
                    particleSystem.Play();
                }
                else
                {
                    particleSystem.Stop();
                }
            }
        }

        /// <summary>
        /// Each entry picks its clock, so while Time.timeScale is 0 a scaled entry with a positive
        /// delay never becomes due.
        /// </summary>
        private static float Now(TSPlayableObjectDefinition definition)
        {
            return definition.unscaledTime ? Time.unscaledTime : Time.time;
        }
    }
}
