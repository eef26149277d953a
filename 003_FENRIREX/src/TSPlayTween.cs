/*
 * Turns pointer, drag and selection events into Play calls. The event that matches
 * triggerCondition plays the tweens forward, and its opposite event plays them back. Play can
 * activate the target, flips the direction for Reverse, then starts or toggles every tweener in
 * tweenGroups and counts them in mActive. As each tweener finishes, OnFinished counts down and
 * fires onFinished once the count reaches zero. After a Play, Update polls the tweeners until none
 * is enabled, then may deactivate the target according to whenFinished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace FENRIREX
{
    /// <summary>
    /// The callback method should have a method signature that returns void and takes no parameter.
    /// i.e void MethodName()
    /// </summary>
    [AddComponentMenu("FENRIREX/Interaction/TS Play Tween")]
    public class TSPlayTween : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDropHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// No event handler checks for Manual, so with this value tweens start only when Play is
        /// called directly.
        /// </summary>
        public enum CustomEventTriggerType : int
        {
            Manual,
            OnClick,
            OnHoverEnter,
            OnHoverExit,
            OnPress,
            OnRelease,
            OnSelect,
            OnDeselect,
            OnDrag,
            OnDrop,
        }

        /// <summary>
        /// RestartTween restarts every tweener, RestartIfNotPlaying restarts only tweeners that are
        /// not enabled, and ContinueFromCurrent never restarts.
        /// </summary>
        public enum ResetOnPlay : int
        {
            ContinueFromCurrent,
            RestartTween,
            RestartIfNotPlaying,
        }

        /// <summary>
        /// Holds the instance whose onFinished listeners are running, and is null otherwise.
        /// Because OnFinished requires it to be null, a count that reaches zero inside another
        /// instance's listeners does not invoke its own.
        /// </summary>
        public static TSPlayTween current;

        [Tooltip("Target on which there is one or more tween.")]
        public GameObject tweenTarget;

        [Tooltip("The condition to start tweening.")]
        public CustomEventTriggerType triggerCondition;

        /// <summary>
        /// These are the tweeners Play drives and Update polls. Both dereference every entry, so
        /// entries are expected to be non-null.
        /// </summary>
        [Tooltip("If there are multiple tweens, you can choose which ones get activated by changing their group.")]
        public List<UITweener> tweenGroups = new List<UITweener>();

        /// <summary>
        /// Only EnableThenPlay lets Play activate an inactive target. Any other value makes Play
        /// return without tweening.
        /// </summary>
        [Tooltip("What to do if the tweenTarget game object is currently disabled.")]
        public EnableCondition ifTargetDisabledOnPlay = EnableCondition.DoNothing;

        [Tooltip("Direction to tween in.")]
        public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;

        [Tooltip("Whether the tween will be reset to the start or end when activated. If not, it will continue from where it currently is.")]
        [SerializeField]
        private ResetOnPlay onActivation = ResetOnPlay.ContinueFromCurrent;

        /// <summary>
        /// Update compares this by integer value with each tweener's direction. DoNotDisable turns
        /// that check off.
        /// </summary>
        [Tooltip("What to do with the tweenTarget after the tween finishes.")]
        public DisableCondition whenFinished = DisableCondition.DoNotDisable;

        [Tooltip("Event delegates called when the animation finishes.")]
        public UnityEvent onFinished = new UnityEvent();

        /// <summary>
        /// Number of tweens currently active.
        /// </summary>

        int mActive;

        // True from a Play that started tweens until Update has handled their completion.
        bool mAwaitingFinish;

        // Use this for initialization.
        void Start()
        {
            // Update and the empty-list branch of Play use tweenTarget directly rather than
            // falling back to gameObject, so it is filled in here.
            if (tweenTarget == null)
            {
                tweenTarget = gameObject;
            }
        }

        /// <summary>
        /// For OnDrag, beginning a drag plays forward and a drop plays back. OnDrop reverses that
        /// pairing.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnDrag)
            {
                Play(true);
            }
            else if (triggerCondition == CustomEventTriggerType.OnDrop)
            {
                Play(false);
            }
        }

        public virtual void OnDrop(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnDrag)
            {
                Play(false);
            }
            else if (triggerCondition == CustomEventTriggerType.OnDrop)
            {
                Play(true);
            }
        }

        /// <summary>
        /// Hover enter and exit pair the same way, and so do press and release and select and
        /// deselect below.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnHoverEnter)
            {
                Play(true);
            }
            else if (triggerCondition == CustomEventTriggerType.OnHoverExit)
            {
                Play(false);
            }
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnHoverExit)
            {
                Play(true);
            }
            else if (triggerCondition == CustomEventTriggerType.OnHoverEnter)
            {
                Play(false);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnPress)
            {
                Play(true);
            }
            else if (triggerCondition == CustomEventTriggerType.OnRelease)
            {
                Play(false);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnRelease)
            {
                Play(true);
            }
            else if (triggerCondition == CustomEventTriggerType.OnPress)
            {
                Play(false);
            }
        }

        /// <summary>
        /// A click has no opposite event, so OnClick only ever plays forward.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnClick)
            {
                Play(true);
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnSelect)
            {
                Play(true);
            }
            else if (triggerCondition == CustomEventTriggerType.OnDeselect)
            {
                Play(false);
            }
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            if (triggerCondition == CustomEventTriggerType.OnSelect)
            {
                Play(false);
            }
            else if (triggerCondition == CustomEventTriggerType.OnDeselect)
            {
                Play(true);
            }
        }

        void Update()
        {
            // Polling is skipped in edit mode, so the target is never deactivated outside play
            // mode.
            if (Application.isEditor && !Application.isPlaying)
            {
                return;
            }

            if (whenFinished != DisableCondition.DoNotDisable && tweenGroups != null && mAwaitingFinish)
            {
                bool canDisable = true;
                bool correctDirection = true;

                // Suppose two tweeners have whenFinished matching Forward. If one is still
                // enabled, the loop stops and polling continues next frame. If both are disabled
                // with directions Forward and Reverse, the flag clears but the target stays
                // active.
                for(int i = 0, imax = tweenGroups.Count; i < imax; ++i)
                {
                    UITweener tween = tweenGroups[i];

                    if (tween.enabled)
                    {
                        canDisable = false;
                        break;
                    }
                    else if ((int)tween.direction != (int)whenFinished)
                    {
                        correctDirection = false;
                    }
                }

                if (canDisable)
                {
                    // The flag clears even when the directions do not match, so each Play is
                    // followed by at most one deactivation check.
                    mAwaitingFinish = false;
                    if (correctDirection)
                    {
                        tweenTarget.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Set forward to true to play the trigger's own event, or false to play its opposite.
        /// </summary>
        public void Play(bool forward)
        {
            // The count restarts on every call, so it covers only the tweeners started here.
            mActive = 0;

            GameObject go = tweenTarget == null ? gameObject : tweenTarget;

            // A target can be inactive in the hierarchy because of an inactive parent. Only
            // EnableThenPlay gets past this check.
            if (!go.activeInHierarchy)
            {
                // If the object is disabled, don't do anything.
                if (ifTargetDisabledOnPlay != EnableCondition.EnableThenPlay)
                {
                    return;
                }

                // Enable the game object before tweening it.
                go.SetActive(true);
            }

            // With no tweeners, nothing is counted and onFinished is not invoked. The target is
            // deactivated straight away unless whenFinished is DoNotDisable.
            if (tweenGroups.Count == 0)
            {
                // If there is nothing to tween, and we're not going to switch target objects when the tween finishes...
                if(whenFinished != DisableCondition.DoNotDisable)
                {
                    // ... disable in case it has not been disabled yet.
                    tweenTarget.SetActive(false);
                }
            }
            else
            {
                bool startedActive = false;
                // The flag is set before the tweeners start, so Update begins polling on the next
                // frame.
                mAwaitingFinish = true;

                // Invert the direction if the target is set to play in reverse.
                if (playDirection == AnimationOrTween.Direction.Reverse)
                {
                    // For example, with Reverse and OnHoverEnter, entering calls Play(true), which
                    // becomes forward = false, so the tweeners run backward.
                    forward = !forward;
                }

                foreach (UITweener tween in tweenGroups)
                {
                    if (!startedActive && !go.activeSelf)
                    {
                        startedActive = true;
                        go.SetActive(true);
                    }
                    // Each tweener adds one to the count, and OnFinished takes one away when that
                    // tweener finishes.
                    ++mActive;

                    // If the tween should only toggle, enable it.
                    if(playDirection == AnimationOrTween.Direction.Toggle)
                    {
                        // OnFinished is registered once per tween, so listeners do not build up
                        // over repeated plays.
                        tween.onFinished.RemoveListener(OnFinished);
                        tween.onFinished.AddListener(OnFinished);
                        // Toggle ignores forward and the ResetOnPlay setting.
                        tween.Toggle();
                    }
                    else
                    {
                        // Reset to the beginning/end if needed.
                        if (onActivation == ResetOnPlay.RestartTween || (onActivation == ResetOnPlay.RestartIfNotPlaying && !tween.enabled))
                        {
                            // The direction is set before ResetToBeginning. The Play call below
                            // then runs the tweener from the reset point.
                            tween.Play(forward);
                            tween.ResetToBeginning();
                        }

                        // Start the tween if it's not playing.
                        tween.onFinished.RemoveListener(OnFinished);
                        tween.onFinished.AddListener(OnFinished);
                        tween.Play(forward);
                    }
                }
            }
        }

        void OnFinished(UITweener tween)
        {
            // With three tweeners, mActive starts at 3. The third finish brings it to 0 and fires
            // the listeners once.
            if (--mActive == 0 && current == null)
            {
                // While the listeners run, they can read current to find out which TSPlayTween
                // finished. It is cleared again right after.
                current = this;
                onFinished.Invoke();
                current = null;
            }
        }
    }
}
