/*
 * Tracks which attachment is connected through one direction (front or back) of a vehicle's
 * hitches, and decides which hitch and attachment actions the player can use. Awake finds the
 * owning vehicle components, builds one attach and one detach action that share the direction's
 * input key, initialises each listed hitch with this controller, and works out the first offered
 * action. After that, SetConnectedAttachment and OnHitchConnectorEvent recompute whether attach,
 * detach or neither is offered. GetAvailableActions adds the attachment's own actions to that list
 * only when the vehicle has enough horsepower, and Update shows or hides a low-horsepower alert
 * while the player's group is in this vehicle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerVehicleAttachmentController : MonoBehaviour
{
    /// <summary>
    /// Set only through SetConnectedAttachment; null means nothing is attached on this side.
    /// </summary>
    public VehicleAttachment ConnectedAttachment { get; private set; }
    /// <summary>
    /// Taken from the attachment connector's LinkedHitch when SetConnectedAttachment runs, and
    /// cleared when the attachment is set to null.
    /// </summary>
    public PhysicalHitch ConnectedHitch { get; private set; }
    public PlayerVehicle Owner { get; private set; }
    public PlayerVehicleMovement OwnerMovement { get; private set; }

    /// <summary>
    /// Returns false when no attachment is connected.
    /// </summary>
    public bool IsInWorkMode() {
        return ConnectedAttachment != null ? ConnectedAttachment.IsWorkmodeActionActive() : false;
    }

    [Tooltip("Whether the script is for the front or back attachments.")]
    [SerializeField]
    private AttachementDirectionType attachmentDirection;

    [Tooltip("Contains all PhysicalHitch scripts for the Attachment Direction in question")]
    [SerializeField]
    private List<PhysicalHitch> hitches = new List<PhysicalHitch>();

    /// <summary>
    /// Holds at most one of the two hitch actions at a time, because UpdateActionHitch removes both
    /// before adding one.
    /// </summary>
    private List<AttachmentAction> availableActions = new List<AttachmentAction>();
    private AttachmentAction actionHitchAttach;
    private AttachmentAction actionHitchDetach;

    /// <summary>
    /// Records that this controller raised the HP alert, so it is hidden only if it was shown.
    /// </summary>
    private bool isDisplayingHPAlert;



    /// <summary>
    /// Initialize(this) binds the hitch to this controller; RemoveHitch only drops it from the
    /// list.
    /// </summary>
    public void AddHitch(PhysicalHitch hitch) {
        hitches.Add(hitch);
        hitch.Initialize(this);  
    }

    /// <summary>
    /// Returns false when the hitch was not in the list.
    /// </summary>
    public bool RemoveHitch(PhysicalHitch hitch) {
        return hitches.Remove(hitch);
    }

    /// <summary>
    /// Used to add/remove frontloader only hitches.
    /// Disables all other types of hitches during the duration of frontloader hitch is in place.
    /// </summary>
    public void AddFrontLoaderHitch(PhysicalHitch hitch) {
        // Every hitch already listed is disabled. The frontloader hitch is added after the loop,
        // so its own enabled flag is left as it was.
        for(int i = 0; i < hitches.Count; i++) {
            hitches[i].IsHitchEnabled = false;
        }

        AddHitch(hitch);
    }

    public bool RemoveFrontLoaderHitch(PhysicalHitch hitch) {
        bool hitchRemoved = RemoveHitch(hitch);

        // Remaining hitches are re-enabled only when the removal succeeded; removing a hitch that
        // is not listed leaves them disabled.
        if(hitchRemoved) {
            for(int i = 0; i < hitches.Count; i++) {
                hitches[i].IsHitchEnabled = true;
            }
        }

        return hitchRemoved;
    }

    private void Awake() {
        Owner = GetComponent<PlayerVehicle>();
        OwnerMovement = GetComponent<PlayerVehicleMovement>();

        //Register player actions
        var inputKey = GetRewiredInputKeyForDirection(attachmentDirection);
        // Both actions use the same key; the last argument sets ControlWheelActiveState, which is
        // true only for detach.
        actionHitchAttach = new AttachmentAction("hitch_attach", Action_HitchAttach, inputKey, false);
        actionHitchDetach = new AttachmentAction("hitch_dettach", Action_HitchDetach, inputKey, true);

        //Setup hitches
        for (var i = 0; i < hitches.Count; i++) {
            // Null entries are logged and skipped, as they are in the lookup loops below.
            if (hitches[i] != null) {
                hitches[i].Initialize(this);
            } else {
                Debug.LogError("PlayerVehicleAttachmentController::Awake: NULL hitch inside list at index " + i, this);
            }
        }

        // Runs after the hitches are initialised because it queries them for nearby compatible
        // attachments.
        UpdateActionHitch();
    }

    private void Update() {
        // The alert logic runs only for the vehicle the player group is using. For example, an
        // attachment requiring 80 HP on a 60 HP vehicle shows the alert on every frame. The alert
        // is hidden once the attachment is cleared or the group uses another vehicle.
        if(SingleSceneSingleton<PlayerGroupManager>.Exists && PlayerGroupManager.PlayerGroup != null) {
            if (PlayerGroupManager.PlayerGroup.vehicle == Owner && ConnectedAttachment != null && ConnectedAttachment.sheetData.requiredHP > Owner.HorsePower) {
                if (SingleSceneSingleton<InGameGUIManager>.Exists) {
                    SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage("vehicle_not_enough_hp_alert", string.Empty, 0f);
                }
                isDisplayingHPAlert = true;
            } else if (ConnectedAttachment == null || PlayerGroupManager.PlayerGroup.vehicle != Owner) {
                if (isDisplayingHPAlert) {
                    if (SingleSceneSingleton<InGameGUIManager>.Exists) {
                        SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage("vehicle_not_enough_hp_alert");
                    }
                    isDisplayingHPAlert = false;
                }
            }
        }
    }

    #region Frontloader
    /// <summary>
    /// Detach is offered while a hitch is connected. Otherwise attach is offered only if some hitch
    /// has a compatible attachment in range, and neither is offered if none does.
    /// </summary>
    private void UpdateActionHitch() {
        RemoveAvailableAction(actionHitchAttach);
        RemoveAvailableAction(actionHitchDetach);

        if (ConnectedHitch != null) {
            AddAvailableAction(actionHitchDetach);
        } else {
            var currentHitch = GetFirstHitchWithTargetInRange();

            if (currentHitch != null) {
                AddAvailableAction(actionHitchAttach);
            }
        }
    }

    /// <summary>
    /// Returns the first match in list order, so the order of the serialized list sets which hitch
    /// wins.
    /// </summary>
    private PhysicalHitch GetFirstHitchWithTargetInRange() {
        for (var i = 0; i < hitches.Count; i++) {
            if (hitches[i] == null) {
                continue;
            }

            if (hitches[i].GetNearestCompatibleAttachment() != null) {
                return hitches[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Ignores range and enabled state and picks the first hitch whose hitchType the connector
    /// supports; attachment must not be null.
    /// </summary>
    private PhysicalHitch GetFirstHitch(VehicleAttachment attachment) {
        for (var i = 0; i < hitches.Count; i++) {
            if (hitches[i] == null) {
                continue;
            }

            if (attachment.Connector.SupportsHitch(hitches[i].hitchType)) {
                return hitches[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The range check is redone when the action runs. If no hitch qualifies, onFinished is not
    /// called.
    /// </summary>
    private void Action_HitchAttach(Action onFinished) {
        var hitch = GetFirstHitchWithTargetInRange();

        if (hitch != null) {
            hitch.HitchAttach(onFinished);
        }
    }

    private void Action_HitchDetach(Action onFinished) {
        if (ConnectedHitch != null) {
            ConnectedHitch.HitchDetach(onFinished);
        }
    }

    /// <summary>
    /// Does nothing when no listed hitch supports the attachment's connector.
    /// </summary>
    public void HitchAttachInstant(VehicleAttachment attachment) {
        PhysicalHitch hitchToUse = GetFirstHitch(attachment);

        if (hitchToUse != null) {
            hitchToUse.HitchAttachInstant(attachment.Connector);
        }
    }

    public void HitchDetachInstant() {
        if (ConnectedHitch != null) {
            ConnectedHitch.HitchDetachInstant();
        }
    }
    #endregion

    /// <summary>
    /// None and any unlisted value fall through to default, which logs a warning and returns an
    /// empty key.
    /// </summary>
    private string GetRewiredInputKeyForDirection(AttachementDirectionType direction) {
        switch (direction) {
            case AttachementDirectionType.None:
            default:
                Debug.LogWarning("No attachmentDirection set, will not be able to check input!", this);
                return string.Empty;
            case AttachementDirectionType.Front:
                return "VehicleHitchFront";
            case AttachementDirectionType.Back:
                return "VehicleHitchBack";
        }
    }

    /// <summary>
    /// Returns a new empty list rather than null when nothing is connected.
    /// </summary>
    public List<string> GetLinkedAttachmentIds() {
        if (ConnectedAttachment == null) {
            return new List<string>();
        }

        return ConnectedAttachment.GetLinkedAttachmentIds();
    }

    public List<AttachmentAction> GetAvailableActions() {
        // Copies the list, so callers that add to the result never change the controller's own
        // list.
        var availableActions = new List<AttachmentAction>(this.availableActions);

        // Attachment actions are included when Owner.HorsePower is at least requiredHP; 60 HP
        // against a requirement of 60 qualifies.
        if (ConnectedAttachment != null && ConnectedAttachment.sheetData.requiredHP <= Owner.HorsePower) {
            var inputKey = GetRewiredInputKeyForDirection(attachmentDirection);

            if (ConnectedAttachment != null) {
                availableActions.AddRange(ConnectedAttachment.UpdateAvailableActions(inputKey));
            }
        }

        return availableActions;
    }

    private void AddAvailableAction(AttachmentAction action) {
        availableActions.Add(action);
    }

    private void RemoveAvailableAction(AttachmentAction action) {
        availableActions.Remove(action);
    }

    /// <summary>
    /// Both branches refresh the offered hitch action after ConnectedHitch changes.
    /// </summary>
    public void SetConnectedAttachment(VehicleAttachment attachment) {
        ConnectedAttachment = attachment;

        if (ConnectedAttachment != null) {
            ConnectedHitch = ConnectedAttachment.Connector.LinkedHitch;
            UpdateActionHitch();
        } else {
            ConnectedHitch = null;
            UpdateActionHitch();
        }
    }

    /// <summary>
    /// Public hook that recomputes the offered hitch action when hitch state changes.
    /// </summary>
    public void OnHitchConnectorEvent() {
        UpdateActionHitch();
    }
}

/// <summary>
/// Pairs an identifier and input key with a callback that receives a completion Action. Execute
/// does nothing when the callback is null.
/// </summary>
public class AttachmentAction {
    public string actionIdentifier { get; set; }
    public string inputKey { get; set; }
    public bool ControlWheelActiveState { get; set; }

    private Action<Action> onExecute;

    public AttachmentAction(string identifier, Action<Action> onExecute, string inputKey, bool controlWheelActiveState = false) {
        this.actionIdentifier = identifier;
        this.onExecute = onExecute;
        this.inputKey = inputKey;
        ControlWheelActiveState = controlWheelActiveState;
    }

    public void Execute(Action onFinished = null) {
        if (onExecute != null) {
            onExecute(onFinished);
        }
    }
}
