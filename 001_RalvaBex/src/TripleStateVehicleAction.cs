/*
 * Offers the same three-state toggle as TripleStateAttachmentAction, but as a vehicle action.
 * States two and three each have an action that switches to that state, or back to state one, when
 * AreRequiredActionsInDesiredState allows. TriggerStateChange applies the result to the animator,
 * the per-state audio, the control wheel and the identifiers. It never changes a hitch height, and
 * its states are private serialized fields.
 */
using System;

using UnityEngine;

public class TripleStateVehicleAction : BaseVehicleAction
{
	[SerializeField] TripleStateInfo stateOne;
    [SerializeField] TripleStateInfo stateTwo;
    [SerializeField] TripleStateInfo stateThree;

    /// <summary>
    /// This is not serialized, so it is null until an action or ResetActionState sets it.
    /// </summary>
    TripleStateInfo currentActiveState;

	private void Awake()
	{
		IsWorkModeAction = true;

		stateTwo.action = new AttachmentAction(actionIdentifier + stateTwo.ActionIdentifierSetOn,
											Action_SetStateTwo, "AttachmentAction1");
		stateThree.action = new AttachmentAction(actionIdentifier + stateThree.ActionIdentifierSetOn,
											Action_SetStateThree, "AttachmentAction2");

		availableActions.Add(stateTwo.action);
		availableActions.Add(stateThree.action);

		// Since currentActiveState is still null, both identifiers get their off suffix.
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
			// With the same state pressed twice, control returns to state one.
			if(currentActiveState != newState)
				currentActiveState = newState;
			else
				currentActiveState = stateOne;

			TriggerStateChange();
		}

		// The callback runs whether or not the state changed.
		onFinished?.Invoke();
	}

	public override void UpdateActionKey(string actionId, string newRewiredKey)
	{
		
	}

	public override void SetActionState()
	{
		if(owner != null && owner.Animator != null)
		{
			float stateAsFloat = 0;

			// The animator value is 0 for state one, 1 for two and -1 for three.
			if (currentActiveState == stateTwo)
				stateAsFloat = 1;
			if (currentActiveState == stateThree)
				stateAsFloat = -1;

			owner.Animator.SetFloat(Name, stateAsFloat);
		}

		stateOne.SetState(transform, currentActiveState == stateOne);
		stateTwo.SetState(transform, currentActiveState == stateTwo);
		stateThree.SetState(transform, currentActiveState == stateThree);

		// hack to get TogglActionWheel end/start rotation to match states
		availableActions[0].ControlWheelActiveState = currentActiveState == stateTwo;
		availableActions[1].ControlWheelActiveState = currentActiveState == stateThree;
	}

	public override void ResetActionState()
	{
		// A reset always ends in state one; an Active preference only logs.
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
		// No hitch height is applied here, unlike the attachment variant.
		UpdateActionIdentifiers();
	}

    void UpdateActionIdentifiers()
    {
        stateTwo.UpdateActionIdentifierToState(stateTwo == currentActiveState);
        stateThree.UpdateActionIdentifierToState(stateThree == currentActiveState);
    }
}
