/*
 * Gives an attachment three states: a neutral state one and two active states, each toggled by its
 * own attachment action. The chosen state is pushed to the owner's animator, to each state's
 * audio, to the control wheel and, if set, to the hitch height. Either action switches to its own
 * state, or back to state one if that state is already current, but only when
 * AreRequiredActionsInDesiredState allows. TriggerStateChange is the one path that applies a new
 * state. TripleStateInfo holds each state's identifiers, hitch height and audio handles.
 */
using System;

using UnityEngine;

public class TripleStateAttachmentAction : BaseVehicleAttachmentAction
{
	public TripleStateInfo stateOne;
	public TripleStateInfo stateTwo;
	public TripleStateInfo stateThree;

	public TripleStateInfo currentActiveState;

	private void Awake()
	{
		IsWorkModeAction = true;

		// Only states two and three get actions; state one is reached by toggling off or by
		// ResetActionState.
		stateTwo.action = new AttachmentAction(actionIdentifier + stateTwo.ActionIdentifierSetOn,
											Action_SetStateTwo, "AttachmentAction1");
		stateThree.action = new AttachmentAction(actionIdentifier + stateThree.ActionIdentifierSetOn,
											Action_SetStateThree, "AttachmentAction2");

		availableActions.Add(stateTwo.action);
		availableActions.Add(stateThree.action);

		UpdateActionIdentifiers();
	}

	void Action_SetStateTwo(Action onFinished)
	{
		Action_SetState(stateTwo, onFinished);
	}

	void Action_SetStateThree(Action onFinished)
	{
		Action_SetState(stateThree, onFinished);
	}

	void Action_SetState(TripleStateInfo newState, Action onFinished)
	{
		if(AreRequiredActionsInDesiredState())
		{
			// States are compared by reference. With state two current, action two goes back to
			// state one, while action three switches straight to three.
			if(currentActiveState != newState)
				currentActiveState = newState;
			else
				currentActiveState = stateOne;

			TriggerStateChange();
		}

		// The callback runs even when the change is refused.
		onFinished?.Invoke();
	}

	public override void UpdateActionKey(string actionId, string newRewiredKey)
	{
		
	}

	public override void SetActionState()
	{
		if(owner != null && owner.Animator != null)
		{
			// The animator float is 0 for state one, 1 for state two and -1 for state three.
			float stateAsFloat = 0;

			if (currentActiveState == stateTwo)
				stateAsFloat = 1;
			if (currentActiveState == stateThree)
				stateAsFloat = -1;

			owner.Animator.SetFloat(Name, stateAsFloat);
		}

		// A state that isn't current starts its idle sound and stops its active sound; the current
		// state does the reverse.
		stateOne.SetState(transform, currentActiveState == stateOne);
		stateTwo.SetState(transform, currentActiveState == stateTwo);
		stateThree.SetState(transform, currentActiveState == stateThree);

		// hack to get TogglActionWheel end/start rotation to match states
		availableActions[0].ControlWheelActiveState = currentActiveState == stateTwo;
		// This assumes the actions added in Awake sit at indices 0 and 1.
		availableActions[1].ControlWheelActiveState = currentActiveState == stateThree;
	}

	public override void ResetActionState()
	{
		// A reset always goes to state one; an Active preference only logs an error.
		if (PreferredLinkingState == State.Active)
			Debug.LogError("PreferredLinkingState IS NOT SUPPORTED FOR TRIPLE STATE, WILL ALWAYS GO TO NEUTRAL STATE (state one)");

		currentActiveState = stateOne;
		TriggerStateChange();
	}

	public override void TriggerStateChange()
	{
		if (currentActiveState == stateTwo || currentActiveState == stateThree)
			CurrentState = State.Active;
		else
			CurrentState = State.Idle;

		SetActionState();

		// A HitchHeight of 0 leaves the hitch where it is.
		if(currentActiveState.HitchHeight != 0)
		{
			owner.TrySetHitchHeight(currentActiveState.HitchHeight);
		}

		// Identifiers are refreshed last, so they reflect the state just applied.
		UpdateActionIdentifiers();
	}

	private void UpdateActionIdentifiers()
    {
		stateTwo.UpdateActionIdentifierToState(stateTwo == currentActiveState);
		stateThree.UpdateActionIdentifierToState(stateThree == currentActiveState);
	}
}

/// <summary>
/// ActionIdentifier needs to align with the rewired identifier for the desired expert keybind
/// "PrimaryAttachmentAction1" or "PrimaryAttachmentAction2" etc
/// </summary>
[Serializable]
public class TripleStateInfo
{
	[NonSerialized, HideInInspector]
	public string ActionIdentifier;
	public string ActionIdentifierSetOn;
	public string ActionIdentifierSetOff;

	[Tooltip("Desired height of PhysicalHitch when state becomes active. If none leave at 0.")]
	public float HitchHeight = 0;

	[Tooltip("Audio that plays when state becomes Idle and stops when state changes")]
	public string AudioIDOnIdle;
	[Tooltip("Audio that plays when state becomes Active and stops when state changes")]
	public string AudioIDOnActive;
	/// <summary>
	/// These hold the handles of the sounds now running; each is null when its sound is not
	/// playing.
	/// </summary>
	AudioObject activeIdleAudioObject;
	AudioObject activeStateAudioObject;

	[NonSerialized, HideInInspector]
	public AttachmentAction action;

	/// <summary>
	/// state is true when this is the current state.
	/// </summary>
	public void SetState(Transform owner, bool state)
	{
		SetStateAudio(owner, ref activeIdleAudioObject, AudioIDOnIdle, !state);
		SetStateAudio(owner, ref activeStateAudioObject, AudioIDOnActive, state);
	}

	/// <summary>
	/// The handle is passed by ref so the caller's field is updated. Starting is skipped while a
	/// sound is already playing.
	/// </summary>
	void SetStateAudio(Transform owner, ref AudioObject audioObject, string audioID, bool state)
	{
		if (state)
		{
			if (audioObject == null)
			{
				audioObject = audioID.AudioPlay(owner);
			}
			else
			{
				return;
			}
		}
		else
		{
			if (audioObject != null)
			{
				audioObject.Stop();
				audioObject = null;
			}
		}
	}

	public void UpdateActionIdentifierToState(bool state)
    {
		// Example: a base "Hitch" with SetOn "Up" and SetOff "Down" gives the action "HitchUp",
		// and "HitchUp_Down" while this state is not current.
		ActionIdentifier = action.actionIdentifier + "_" + (state ? ActionIdentifierSetOn : ActionIdentifierSetOff);
    }
}
