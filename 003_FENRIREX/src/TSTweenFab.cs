/*
 * Runs a list of UITweeners as one effect for an owning TSEffectsGroup and tracks, for each tween,
 * whether it is playing or finished. Init has to come before PlayInternal, because playing reads
 * the owner and the stored direction. PlayInternal applies one action to every tween and
 * subscribes OnFinished while a tween runs, so the flags and playingTweensCounter update when it
 * ends. ResetTween rewinds all tweens and clears their flags; it also runs on init and on disable
 * when the matching switches are set.
 */
using UnityEngine;
using System.Collections.Generic;
using static FENRIREX.TSPlayTween;

namespace FENRIREX
{
    public class TSTweenFab : MonoBehaviour
    {
        public bool resetOnDisable = true;
        public bool resetOnInit = true;
        public bool sampleOnReset = true;

        /// <summary>
        /// ResetTween skips entries that are null or have no tween, while PlayInternal skips only
        /// entries whose tween is null.
        /// </summary>
        public List<TweenObject> tweeners;

        private TSEffectsGroup owner;

        private AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
        /// <summary>
        /// Goes up once when a tween starts a run and down in OnFinished.
        /// </summary>
        private int playingTweensCounter = 0;

        // ---------------------------------
        // -------- PROPERTIES

        public bool IsFinished
        {
            // Returns true for an empty list, since no entry can report being unfinished.
            get {

                for (int i = 0; i < tweeners.Count; i++)
                {
                    if (!tweeners[i].isFinished)
                        return false;
                }

                return true;
            }
        }

        // ---------------------------------
        // -------- UNITY METHODS

        public void ResetTween()
        {
            for (int i = 0; i < tweeners.Count; i++)
            {
                if (tweeners[i] == null || tweeners[i].tween == null)
                {
                    Debug.LogWarning("Cannot ResetTween() because tween object is NULL! Please check if set up properly", this);
                    continue;
                }

                tweeners[i].tween.ResetToBeginningManual(sampleOnReset);
                tweeners[i].isPlaying = false;
                tweeners[i].isFinished = false;
            }
        }

        /// <summary>
        /// Unity calls this when the component is disabled, so a hidden effect starts from the
        /// beginning next time.
        /// </summary>
        public void OnDisable()
        {
            if (resetOnDisable == true)
                ResetTween();
        }

        // ---------------------------------
        // -------- METHODS PUBLIC

        public void Init(TSEffectsGroup owner, AnimationOrTween.Direction playDirection)
        {
            // The reset happens before owner and direction are stored; ResetTween reads neither of
            // them.
            if (resetOnInit == true)
            {
                ResetTween();
            }

            this.owner = owner;
            this.playDirection = playDirection;
        }

        public void PlayInternal(AnimationOrTween.TweenAction tweenAction, bool forward)
        {
            for (int i = 0; i < tweeners.Count; i++)
            {
                UITweener tweener = tweeners[i].tween;

                if (tweener == null)
                    continue;

                if (tweenAction == AnimationOrTween.TweenAction.ResetToBeginning)
                {
                    tweener.ResetToBeginning();
                }
                else if (tweenAction == AnimationOrTween.TweenAction.Stop)
                {
                    tweener.enabled = false;
                }
                else if (tweenAction == AnimationOrTween.TweenAction.SetStartToCurrentValue)
                {
                    tweener.SetStartToCurrentValue();
                }
                else if (tweenAction == AnimationOrTween.TweenAction.SetEndToCurrentValue)
                {
                    tweener.SetEndToCurrentValue();
                }
                else if (tweener != null)
                {
                    // The isPlaying guard subscribes OnFinished once per run, so replaying a
                    // running tween adds no second listener and is not counted twice.
                    if (tweeners[i].isPlaying == false)
                    {
                        if (tweener.onFinished == null)
                        {
                            tweener.onFinished = new UITweenerEvent();
                        }

                        tweener.onFinished.AddListener(OnFinished);

                        tweeners[i].isPlaying = true;
                        playingTweensCounter++;
                    }

                    tweeners[i].isFinished = false;

                    // Inverse direction
                    bool tweenForward = forward;
                    if (playDirection == AnimationOrTween.Direction.Reverse)
                    {
                        // Each tweener takes the inverse of the requested direction, so with
                        // Reverse every tweener plays reversed.
                        tweenForward = !forward;
                    }

                    // Un-hide the widget
                    if (owner.activated == false && owner.tweenTarget.activeSelf == false)
                    {
                        // Setting activated together with SetActive stops later tweens in this
                        // loop from activating the target again.
                        owner.activated = true;
                        owner.tweenTarget.SetActive(true);
                    }

                    owner.mActive++;

                    if (playDirection == AnimationOrTween.Direction.Toggle)
                    {
                        // Normal toggle behaviour
                        tweener.Toggle();
                    }
                    else
                    {
                        // For RestartTween, or for RestartIfNotPlaying on a disabled tween, the
                        // first Play sets the direction. ResetToBeginning then rewinds to that
                        // direction's start, and the final Play runs from there.
                        if (owner.effectSettings.onActivation == ResetOnPlay.RestartTween ||
                            (owner.effectSettings.onActivation == ResetOnPlay.RestartIfNotPlaying && tweener.enabled == false))
                        {
                            tweener.Play(tweenForward);
                            tweener.ResetToBeginning();
                        }
                        tweener.Play(tweenForward);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the matching entry finished and unsubscribes itself. Because isPlaying is cleared
        /// too, the next PlayInternal subscribes again.
        /// </summary>
        private void OnFinished(UITweener tweener)
        {
            playingTweensCounter--;

            for (int i = 0; i < tweeners.Count; i++)
            {
                if (tweeners[i].tween == tweener)
                {
                    tweeners[i].isPlaying = false;
                    tweeners[i].isFinished = true;
                    break;
                }
            }

            tweener.onFinished.RemoveListener(OnFinished);
        }

        /// <summary>
        /// Jumps every tween to its end value without playing it.
        /// </summary>
        internal void SampleToEnd()
        {
            for (int i = 0; i < tweeners.Count; i++)
            {
                tweeners[i].tween.SetCurrentValueToEnd();
            }
        }

        [System.Serializable]
        public class TweenObject
        {
            public UITweener tween;
            public bool isPlaying;
            public bool isFinished;

            /// <summary>
            /// Adds a permanent listener of its own, separate from the one TSTweenFab adds for each
            /// run. Both listeners set the same flags when the tween ends.
            /// </summary>
            public TweenObject(UITweener tween)
            {
                this.tween = tween;

                if (this.tween.onFinished == null)
                {
                    this.tween.onFinished = new UITweenerEvent();
                }

                this.tween.onFinished.AddListener(OnTweenFinished);
            }

            private void OnTweenFinished(UITweener tweener)
            {
                isFinished = true;
                isPlaying = false;
            }
        }
    }
}
