/*
 * Swaps the prompt of an interactable vehicle to an alternative action and description key while
 * the vehicle's fuel is exactly zero and the player carries fuel. It puts the original keys back
 * otherwise. AttemptAddComponent adds the component and records the object's current keys as the
 * defaults, so those keys must already be set when it is called. Update then toggles between the
 * two pairs, and rewrites the prompt on screen only when it still shows the pair being replaced.
 */
using UnityEngine;
using System.Collections;

public class InteractingChangerVehicleRefuelWhenEmpty : MonoBehaviour
{
	private InteractableObject interactableObject;
    private PlayerVehicleData playerVehicleData;
    /// <summary>
    /// True while the interactable carries its default keys; it keeps Update from rewriting the
    /// keys and prompt on every frame.
    /// </summary>
    private bool showingDefault;
    private string defaultActionKey;
    private string defaultDescriptionKey;
    private string adjustedActionKey;
    private string adjustedDescriptionKey;

    public static bool AttemptAddComponent(GameObject targetObject, PlayerVehicleData playerVehicleData, 
        string actionKey, string descriptionKey, out InteractingChangerVehicleRefuelWhenEmpty component)
    {
        component = null;

        // Without an InteractableObject nothing is added and the out parameter stays null.
        var interactableObject = targetObject.GetComponent<InteractableObject>();
        if (interactableObject == null) { return false; }

        component = targetObject.AddComponent<InteractingChangerVehicleRefuelWhenEmpty>();
        component.interactableObject = interactableObject;
        component.playerVehicleData = playerVehicleData;
        component.showingDefault = true;
        component.defaultActionKey = interactableObject.actionKey;
        component.defaultDescriptionKey = interactableObject.descriptionKey;
        component.adjustedActionKey = actionKey;
        component.adjustedDescriptionKey = descriptionKey;

        // The component converts to a bool through Unity's object check, true when it was added.
        return component;
    }

    private IEnumerator Start()
    {
        while (PlayerGroup == null)
        {
            yield return null;
        }
    }

    private void Update()
    {
        if (playerVehicleData.currentFuel == 0 && PlayerGroup.PlayerData.Fuel > 0f)
        {
            if (showingDefault)
            {
                interactableObject.actionKey = adjustedActionKey;
                interactableObject.descriptionKey = adjustedDescriptionKey;
                showingDefault = false;

                if (InGameGUIManager.Instance.GetCurrentInteractableKeyShown() == defaultActionKey &&
                    InGameGUIManager.Instance.GetCurrentInteractableDescriptionShown() == defaultDescriptionKey)
                {
                    // ShowInteractableMessage takes the description key first, then the action
                    // key.
                    InGameGUIManager.Instance.ShowInteractableMessage(
                        adjustedDescriptionKey, adjustedActionKey);
                }
            }
        }
        else
        {
            if (!showingDefault)
            {
                interactableObject.actionKey = defaultActionKey;
                interactableObject.descriptionKey = defaultDescriptionKey;
                showingDefault = true;

                if (InGameGUIManager.Instance.GetCurrentInteractableKeyShown() == adjustedActionKey &&
                    InGameGUIManager.Instance.GetCurrentInteractableDescriptionShown() == adjustedDescriptionKey)
                {
                    InGameGUIManager.Instance.ShowInteractableMessage(
                        defaultDescriptionKey, defaultActionKey);
                }
            }
        }
    }

    private static PlayerGroup PlayerGroup =>
        PlayerGroupManager.PlayerGroup;
}
