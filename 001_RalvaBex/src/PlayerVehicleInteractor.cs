/*
 * Keeps track of one interactable object that this vehicle-side trigger is currently overlapping.
 * It forwards enter, leave and input events to that object and shows or hides the on-screen
 * interaction prompt. OnTriggerEnter selects objects whose type is Vehicle or PlayerAndVehicle,
 * and subscribes to their OnDisabledEvent. The selection is cleared when the same object exits,
 * when it fires that event, or when this component is disabled. Input events are forwarded only
 * while this transform belongs to the player group's current vehicle.
 */
using UnityEngine;

public class PlayerVehicleInteractor : MonoBehaviour
{
    /// <summary>
    /// The single selected object that receives interaction events; null when nothing qualifying is
    /// in range.
    /// </summary>
    private InteractableObject currentSelectedObject = null;
    /// <summary>
    /// Scratch holder for the collider's InteractableObject, overwritten on each trigger callback.
    /// </summary>
    private InteractableObject otherSelectedObject = null;

    #region interactions

    public void OnInteractingPressed()
    {
        // IsChildOf is also true for the vehicle's own transform, so the interactor may sit on the
        // vehicle root or below it.
        if (currentSelectedObject != null && PlayerGroup.PlayerVehicle != null && this.transform.IsChildOf(PlayerGroup.PlayerVehicle.transform))
        {
            currentSelectedObject.InteractingEventVehicle();
        }
    }

    public void OnContinuesInteractingPressed()
    {
        if (currentSelectedObject != null && PlayerGroup.PlayerVehicle != null && this.transform.IsChildOf(PlayerGroup.PlayerVehicle.transform))
        {
            currentSelectedObject.ContinuesInteractingEventVehicle();
        }
    }

    public void OnInteractingUp()
    {
        if (currentSelectedObject != null && PlayerGroup.PlayerVehicle != null && this.transform.IsChildOf(PlayerGroup.PlayerVehicle.transform))
        {
            currentSelectedObject.InteractingButtonUpEventVehicle();
        }
    }

    /// <summary>
    /// Falls back to "GMInteract" when nothing is selected or the object's actionKey is empty.
    /// </summary>
    public string GetInteractionActionKey()
    {
        if (currentSelectedObject == null)
            return "GMInteract";

        if (string.IsNullOrEmpty(currentSelectedObject.actionKey))
            return "GMInteract";

        return currentSelectedObject.actionKey;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Hides the prompt whenever the GUI manager exists, even if nothing is selected.
    /// </summary>
    public void ResetInteractor()
    {
        if (SingleSceneSingleton<InGameGUIManager>.Exists) {
            InGameGUIManager.HideInteractableMessage();
        }

        if (currentSelectedObject != null)
        {
            currentSelectedObject.LeavingEventVehicle();
            currentSelectedObject.OnDisabledEvent -= OnSelectedObjectDisabled;
            currentSelectedObject = null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        otherSelectedObject = other.GetComponent<InteractableObject>();

        if (otherSelectedObject == null) {
            return;
        }

        // A qualifying object that enters becomes the selection, replacing any earlier one.
        if (otherSelectedObject.interactionType == InteractionTypes.Vehicle || otherSelectedObject.interactionType == InteractionTypes.PlayerAndVehicle)
        {
            currentSelectedObject = otherSelectedObject;

            if (currentSelectedObject != null)
            {
                currentSelectedObject.EnteringEventVehicle();
                if (!currentSelectedObject.suppressInteractableMessage)
                {
                    // The prompt is shown only for the vehicle the player group is using, so other
                    // vehicles' triggers still send enter events but stay silent.
                    if (SingleSceneSingleton<InGameGUIManager>.Exists && PlayerGroup.PlayerVehicle != null && transform.IsChildOf(PlayerGroup.PlayerVehicle.transform))
                    {
                        InGameGUIManager.ShowInteractableMessage(currentSelectedObject.descriptionKey, GetInteractionActionKey());
                    }
                }
                // The subscription lets a disabled object clear the selection through
                // ResetInteractor; ResetInteractor and OnTriggerExit remove it again.
                currentSelectedObject.OnDisabledEvent += OnSelectedObjectDisabled;
            }
            else
            {
                Debug.Log("Object found with interactable tag that doesn't have an InteractableObject script! " + other.name);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        otherSelectedObject = other.GetComponent<InteractableObject>();

        if (otherSelectedObject == null)
        {
            return;
        }

        if (otherSelectedObject.interactionType == InteractionTypes.Vehicle || otherSelectedObject.interactionType == InteractionTypes.PlayerAndVehicle)
        {
            // An exit counts only for the currently selected object; an older object that was
            // replaced leaving the trigger is ignored.
            if (otherSelectedObject == currentSelectedObject)
            {
                currentSelectedObject.LeavingEventVehicle();
                if (!currentSelectedObject.suppressInteractableMessage)
                {
                    InGameGUIManager.HideInteractableMessage();
                }
                currentSelectedObject.OnDisabledEvent -= OnSelectedObjectDisabled;
                currentSelectedObject = null;
            }
        }
    }

    /// <summary>
    /// Handler for the selected object's OnDisabledEvent; clears the selection and the prompt.
    /// </summary>
    private void OnSelectedObjectDisabled()
    {
        ResetInteractor();
    }

    /// <summary>
    /// Disabling this component drops the selection and unsubscribes, so no handler stays
    /// registered.
    /// </summary>
    private void OnDisable()
    {
        ResetInteractor();
    }

    /// <summary>
    /// Shortcut to the player group managed by PlayerGroupManager.
    /// </summary>
    private static PlayerGroup PlayerGroup
    {
        get { return PlayerGroupManager.PlayerGroup; }
    }
    private InGameGUIManager InGameGUIManager
    {
        get { return SingleSceneSingleton<InGameGUIManager>.Instance; }
    }
    #endregion
}
