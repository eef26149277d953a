/*
 * Switches a vehicle action between Idle and Active from one input action. Each switch sets the
 * Animator float named by Name, starts the looping audio for the new state and stops the other
 * clip, and changes the suffix of the toggle identifier. Awake is virtual, and
 * UpdateActionIdentifier and SetStateAudio are protected so subclasses can reuse them.
 */
using UnityEngine;

public class DualStateVehicleAction : BaseVehicleAction {
    public string ActionIdentifierSetOn;
    public string ActionIdentifierSetOff;

    [Tooltip("Audio that plays when state becomes Idle and stops when state changes")]
    public string AudioIDOnIdle;
    [Tooltip("Audio that plays when state becomes Active and stops when state changes")]
    public string AudioIDOnActive;
    protected AudioObject activeIdleAudioObject;
    protected AudioObject activeStateAudioObject;

    protected AttachmentAction toggleAction;

    protected virtual void Awake() {
        IsWorkModeAction = true;

        // The identifier given here is replaced at once by UpdateActionIdentifier with the SetOn
        // or SetOff suffix.
        toggleAction = new AttachmentAction(actionIdentifier, Action_ToggleState, "AttachmentAction1");
        availableActions.Add(toggleAction);
        UpdateActionIdentifier();
    }

    /// <summary>
    /// Toggles only when the required actions are satisfied, and always invokes onFinished.
    /// </summary>
    private void Action_ToggleState(System.Action onFinished) {
        if (AreRequiredActionsInDesiredState()) {
            TriggerStateChange();
        }
        if (onFinished != null)
            onFinished();
    }

    public override void SetActionState()
    {
        // An empty Name skips the Animator, and the float is 1 while Active and -1 otherwise.
        if (!string.IsNullOrEmpty(Name) && owner != null && owner.Animator != null) {
            owner.Animator.SetFloat(Name, (CurrentState == State.Active) ? 1 : -1);
        }
        SetStateAudio(ref activeIdleAudioObject, AudioIDOnIdle, CurrentState == State.Idle);
        SetStateAudio(ref activeStateAudioObject, AudioIDOnActive, CurrentState == State.Active);
        // ControlWheelActiveState is set only when this action holds exactly one entry.
        if (availableActions.Count == 1) {
            availableActions[0].ControlWheelActiveState = (CurrentState == State.Active);
        }
    }
    public override void ResetActionState() {
        base.ResetActionState();  // will Base Call SetActionState on its own
        UpdateActionIdentifier();
    }
    public override void TriggerStateChange()
    {
        if (CurrentState == State.Idle)
        {
            // The state None is left unchanged by the toggle.
            CurrentState = State.Active;
        }
        else if (CurrentState == State.Active)
        {
            CurrentState = State.Idle;
        }
        SetActionState();
        UpdateActionIdentifier();
    }

    protected void UpdateActionIdentifier()
    {
        if (CurrentState == State.Active)
        {
            toggleAction.actionIdentifier = actionIdentifier + "_" + ActionIdentifierSetOff;
        }
        else
        {
            toggleAction.actionIdentifier = actionIdentifier + "_" + ActionIdentifierSetOn;
        }
    }

    /// <summary>
    /// The handle is passed by reference so the caller's field tracks the playing clip, and a new
    /// clip starts only when none is held.
    /// </summary>
    protected void SetStateAudio(ref AudioObject audioObject, string audioID, bool state) {
        if (state) {
            if (audioObject == null) {
                audioObject = RFSUtil.AudioPlay(audioID, transform);
            }
        } else {
            if (audioObject != null) {
                audioObject.Stop();
                audioObject = null;
            }
        }
    }
}
