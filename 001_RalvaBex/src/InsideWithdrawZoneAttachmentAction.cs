/*
 * Keeps this action Active while its zone collider is inside a zone and Idle otherwise, using the
 * collider's enter and exit events and resetting to Idle on disable. When the linked action
 * becomes Active while inside a zone, each overlapping water withdraw zone fills the attachment's
 * storage with water.
 */
using System.Collections.Generic;
using UnityEngine;

public class InsideWithdrawZoneAttachmentAction : BaseVehicleAttachmentAction
{
    [SerializeField]
    private InteractableZoneCollider zoneCollider;

    [SerializeField]
    private BaseVehicleAttachmentAction attachmentActionOnInteract;

    private bool isInsideZone;

    private void Awake()
    {
        IsWorkModeAction = false;

        // attachmentActionOnInteract must be assigned, since Awake uses it without a null check,
        // unlike zoneCollider.
        attachmentActionOnInteract.OnCurrentStateChanged += OnAttachmentActionStateChanged;

        if (zoneCollider != null)
        {
            zoneCollider.onCollisionEnter_Interaction += OnZoneCollisionEnter;
            zoneCollider.onCollisionExit_Interaction += OnZoneCollisionExit;
        }
    }

    private void OnAttachmentActionStateChanged(State newState)
    {
        if (newState != State.Active)
        {
            return;
        }

        if (zoneCollider == null || !isInsideZone)
        {
            return;
        }

        List<InteractableZone> overlappingWithdrawZones = zoneCollider.GetAllCollidingZones();

        // Each overlapping water zone triggers its own fill, so two such zones call
        // AddCompleteFill twice.
        foreach (InteractableZone zone in overlappingWithdrawZones)
        {
            switch (zone.ZoneType)
            {
                case ZoneType.WithdrawWater:
                    {
                        WithdrawWater();
                        break;
                    }
            }
        }
    }

    private void WithdrawWater()
    {
        FarmStorage storage = owner.playerAttachmentData.storage;
        storage.AddCompleteFill(FarmStorageType.Water);
    }

    private void OnZoneCollisionEnter(InteractableZone collisionZone)
    {
        isInsideZone = true;
        SetActionState();
    }

    private void OnZoneCollisionExit(InteractableZone collisionZone)
    {
        // The flag is a single bool rather than a count, so any exit sets it to false.
        isInsideZone = false;
        SetActionState();
    }
    private void OnDisable()
    {
        isInsideZone = false;
        SetActionState();
    }

    public override void SetActionState()
    {
        TriggerStateChange();
    }

    public override void TriggerStateChange()
    {
        if (isInsideZone)
        {
            CurrentState = State.Active;
        }
        else
        {
            CurrentState = State.Idle;
        }
    }
}
