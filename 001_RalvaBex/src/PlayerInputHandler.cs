/*
 * Trigger callbacks pick the current interactable, and each frame Update reads the Rewired button
 * for its action key and sends the three interaction events to that object. ResetInteractor is the
 * one exit path: it hides the prompt, calls the leave event and drops the subscription. It runs on
 * trigger exit, on the object's disabled event, when a newer object is entered and when this
 * component is disabled.
 */
using UnityEngine;

/// <summary>
/// Tracks the single interactable that the player's body last entered on foot and passes the
/// interaction input to it while the player is not in a vehicle.
/// </summary>
public class PlayerInputHandler : MonoBehaviour
{
    private InteractableObject currentSelectedObject = null;
    private InteractableObject otherSelectedObject = null;
    private string interactionActionKey;

    private void Update()
    {
        if (SingleSceneSingleton<GameWorldManager>.Exists && SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState && !TSPopup.IsShowingPopup() && PlayerInput != null)
        {
            // In a vehicle the selection is kept but gets no input.
            if (PlayerGroup == null || PlayerGroup.IsPlayerInVehicle)
            {
                return;
            }

            // Recomputed each frame because the selection may have changed; an object with no
            // action key uses GMInteract.
            interactionActionKey = GetInteractionActionKey();
            if (PlayerInput.GetButtonDown(interactionActionKey))
            {
                OnInteractingPressed();
            }

            // GetButton is also true on the press frame, so a press fires both the pressed and the
            // continuing event in that frame.
            if (PlayerInput.GetButton(interactionActionKey))
            {
                OnContinuesInteractingPressed();
            }

            if (PlayerInput.GetButtonUp(interactionActionKey))
            {
                OnInteractingUp();
            }
        }
    }

    #region interactions

    private void OnInteractingPressed()
    {
        if (currentSelectedObject != null)
        {
            currentSelectedObject.InteractingEvent();
        }
    }

    private void OnContinuesInteractingPressed()
    {
        if (currentSelectedObject != null)
        {
            currentSelectedObject.ContinuesInteractingEvent();
        }
    }

    private void OnInteractingUp()
    {
        if (currentSelectedObject != null)
        {
            currentSelectedObject.InteractingButtonUpEvent();
        }
    }

    private string GetInteractionActionKey()
    {
        if (currentSelectedObject == null || string.IsNullOrEmpty(currentSelectedObject.actionKey))
            return "GMInteract";

        return currentSelectedObject.actionKey;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Calls the leave event and unsubscribes so a disabled or destroyed object does not keep
    /// calling back into this handler.
    /// </summary>
    private void ResetInteractor()
    {
        if (SingleSceneSingleton<InGameGUIManager>.Exists) {
            InGameGUIManager.HideInteractableMessage();
        }

        if (currentSelectedObject != null)
        {
            currentSelectedObject.LeavingEvent();
            // Unsubscribing before the field is cleared keeps the old object's disabled event from
            // resetting a newer selection.
            currentSelectedObject.OnDisabledEvent -= OnSelectedObjectDisabled;
            currentSelectedObject = null;
        }
    }

    /// <summary>
    /// Only the last object entered is tracked; entering a second one leaves the first.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        otherSelectedObject = other.GetComponent<InteractableObject>();

        if (otherSelectedObject == null) {
            return;
        }

        // Other interaction types are ignored, and the current selection stays as it is.
        if (otherSelectedObject.interactionType == InteractionTypes.Player || otherSelectedObject.interactionType == InteractionTypes.PlayerAndVehicle)
        {
            if (currentSelectedObject != null)
            {
                ResetInteractor();
            }

            currentSelectedObject = otherSelectedObject;
            currentSelectedObject.EnteringEvent();
            if (!currentSelectedObject.suppressInteractableMessage && SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                // The prompt shows the key computed from the new selection, so it matches the
                // button Update listens for.
                InGameGUIManager.ShowInteractableMessage(currentSelectedObject.descriptionKey, GetInteractionActionKey());
            }
            currentSelectedObject.OnDisabledEvent += OnSelectedObjectDisabled;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        otherSelectedObject = other.GetComponent<InteractableObject>();

        // Leaving some other trigger, such as the first object after a second one was entered,
        // does nothing.
        if (otherSelectedObject != null && otherSelectedObject == currentSelectedObject)
        {
            ResetInteractor();
        }
    }

    private void OnSelectedObjectDisabled()
    {
        ResetInteractor();
    }

    private void OnDisable()
    {
        // Disabling the player drops the selection, so the object gets its leave event.
        ResetInteractor();
    }

    private static PlayerGroup PlayerGroup
    {
        get { return PlayerGroupManager.PlayerGroup; }
    }
    private InGameGUIManager InGameGUIManager
    {
        get { return SingleSceneSingleton<InGameGUIManager>.Instance; }
    }
    private Rewired.Player PlayerInput
    {
        // Null until the input manager exists, which Update checks before it reads buttons.
        get { return SingleSceneSingleton<TSInput.TSInputManager>.Exists ? SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer() : null; }
    }
    #endregion
}
