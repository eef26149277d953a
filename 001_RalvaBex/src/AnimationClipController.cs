/*
 * Lets an animator state jump to either end of its clip through a float parameter, keeps playback
 * pinned to the 0–1 normalized range, and reports whether the state is mid-clip; each jump clears
 * the parameter so it acts once.
 */
using UnityEngine;

public class AnimationClipController : StateMachineBehaviour
{
    public string ControlParameter;

    public bool IsPlayingAnimation { get; private set; }

    public override void OnStateEnter(
        Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        // Negative starts at the first frame, positive at the last; exactly 0 leaves normal entry
        // untouched.
        if (animator.GetFloat(ControlParameter) < 0)
        {
            animator.Play(stateInfo.shortNameHash, layerIndex, 0.0f);
            animator.SetFloat(ControlParameter, 0.0f);
        }
        else if (animator.GetFloat(ControlParameter) > 0)
        {
            animator.Play(stateInfo.shortNameHash, layerIndex, 1.0f);
            animator.SetFloat(ControlParameter, 0.0f);
        }
    }

    public override void OnStateUpdate(
        Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        // True only strictly between 0 and 1, so resting at an end or an infinite-length state
        // reads as idle.
        if (stateInfo.length != Mathf.Infinity)
        {
            if (stateInfo.normalizedTime > 0.0f && stateInfo.normalizedTime < 1.0f)
            {
                IsPlayingAnimation = true;
            }
            else
            {
                IsPlayingAnimation = false;
            }
        }
        else
        {
            IsPlayingAnimation = false;
        }
        
        // Time past an end snaps back to it, e.g. 1.3 becomes 1.0.
        if (stateInfo.normalizedTime < 0)
        {
            animator.Play(stateInfo.shortNameHash, layerIndex, 0.0f);
            animator.SetFloat(ControlParameter, 0.0f);
        }
        else if (stateInfo.normalizedTime > 1)
        {
            animator.Play(stateInfo.shortNameHash, layerIndex, 1.0f);
            animator.SetFloat(ControlParameter, 0.0f);
        }
    }
}
