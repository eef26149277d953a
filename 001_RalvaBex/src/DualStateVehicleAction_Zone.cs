/*
 * While Active, moves liquid or goods from the vehicle's storage into the storage of an attachment
 * detected by a zone collider. Zone enter and exit events refresh targetStorage and reset the
 * state. Each frame, UpdateTransfer moves up to transferSpeed times deltaTime of the first stored
 * type. It drops back to Idle when there is no target, the requirements fail, the contents don't
 * match, the target is full or the type is not allowed. ownerStorage is assigned by a coroutine
 * once the vehicle's storage reports a non-zero maximum.
 */
using System.Collections;
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class DualStateVehicleAction_Zone : DualStateVehicleAction
{
    public InteractableZoneCollider zoneCollider;
    public ZoneType zoneType;

    [HideInInspector]
    public FarmStorage ownerStorage;
    [HideInInspector]
    public FarmStorage targetStorage;
    public double transferSpeed;

    /// <summary>
    /// The setter refreshes the toggle identifier on every change and does not call
    /// SetExtraObjects, leaving visibility to UpdateExtraObjects.
    /// </summary>
    public override State CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            if (currentState == value)
            {
                return;
            }
            currentState = value;
            UpdateActionIdentifier();
            if (OnCurrentStateChanged != null)
                OnCurrentStateChanged(currentState);
        }
    }

    protected override void Start()
    {
        base.Start();

        zoneCollider.onCollisionEnter_Interaction += OnZoneCollisionEntered;
        zoneCollider.onCollisionExit_Interaction += OnZoneCollisionExited;

        StartCoroutine(GetOwnerStorage());
    }
    private IEnumerator GetOwnerStorage()
    {
        // Polls once per frame until the vehicle's storage reports a capacity, then keeps a
        // reference to it.
        while (owner.PlayerVehicleData.storage.GetMaxStorage() == 0)
        {
            yield return null;
        }
        ownerStorage = owner.PlayerVehicleData.storage;
    }

    private void OnZoneCollisionEntered(InteractableZone collisionZone)
    {
        UpdateTargetStorage();
        // Both enter and exit reset to PreferredLinkingState, so any transfer in progress stops
        // when the zone contents change.
        ResetActionState(); // will Reset to base CurrentState
        UpdateActionIdentifier();
    }
    private void OnZoneCollisionExited(InteractableZone collisionZone)
    {
        UpdateTargetStorage();
        ResetActionState(); // will Reset to base CurrentState
        UpdateActionIdentifier();
    }

    private void UpdateTargetStorage()
    {
        InteractableZone zone;
        if (zoneCollider.TryGetCollidingZone(zoneType, out zone))
        {
            // The zone's connected data is treated as a VehicleAttachment, and its storage becomes
            // the target.
            targetStorage = (zone.ConnectedData as VehicleAttachment).playerAttachmentData.storage;
        }
        else
        {
            targetStorage = null;
        }
    }

    void Update()
    {
        UpdateTransfer();
        UpdateExtraObjects();
    }

    private void UpdateExtraObjects()
    {
        if (CurrentState == State.Idle)
        {
            SetExtraObjects(false);
            return;
        }
        // An empty source both hides the visuals and resets the state, which ends the transfer.
        if (ownerStorage.IsEmpty())
        {
            SetExtraObjects(false);
            ResetActionState();
            return;
        }
        SetExtraObjects(true);
    }
    private void UpdateTransfer()
    {
        if (CurrentState == State.Idle)
        {
            return;
        }
        if (targetStorage == null)
        {
            // Each stop condition sets Idle and then ResetActionState, which moves to
            // PreferredLinkingState and reapplies the animator and audio.
            CurrentState = State.Idle;
            ResetActionState();
            return;
        }
        if (!AreRequiredActionsInDesiredState())
        {
            CurrentState = State.Idle;
            ResetActionState();
            return;
        }
        List<FarmStorageType> ownerTypes = ownerStorage.GetTypesInStorage();
        List<FarmStorageType> targetTypes = targetStorage.GetTypesInStorage();
        // The target may hold only types the owner also holds, and an empty target accepts
        // anything.
        if (targetTypes.Count > 0 && targetTypes.AnySafe(i => !ownerTypes.Contains(i)))
        {
            CurrentState = State.Idle;
            ResetActionState();
            return;
        }
        // The target counts as full within a tolerance of 0.01.
        if (targetStorage.IsFull(0.01))
        {
            CurrentState = State.Idle;
            ResetActionState();
            return;
        }
        if (!ownerStorage.IsEmpty() && ownerTypes.Count > 0)
        {
            // Only the first type in the owner's storage is transferred.
            FarmStorageType ownerType = ownerTypes[0];
            if (!targetStorage.GetAllowedStorageTypes().Contains(ownerType))
            {
                CurrentState = State.Idle;
                ResetActionState();
                return;
            }
            double amountToTransfer = Time.deltaTime * transferSpeed;
            double amountInTank = ownerStorage.GetStorageLiter(ownerType);
            // The amount is capped at what the source holds; at transferSpeed 50 and deltaTime 0.1
            // it asks for 5, but with 3 in the tank it moves 3.
            if (amountToTransfer > amountInTank)
            {
                amountToTransfer = amountInTank;
            }
            double amountAdded = targetStorage.AddStorageLiter(ownerType, amountToTransfer);
            // The value from AddStorageLiter is subtracted as the part not accepted; if 5 is
            // offered and it returns 1, then 4 is removed from the source.
            double amountActuallyTransfered = amountToTransfer - amountAdded;
            ownerStorage.TryRemoveStorageLiter(ownerType, amountActuallyTransfered);
        }
    }
    /// <summary>
    /// Applies the same target, content, fullness and requirement checks as UpdateTransfer, so the
    /// toggle is offered only when a transfer could proceed.
    /// </summary>
    public override bool IsActionAvailable()
    {
        if (!base.IsActionAvailable())
        {
            return false;
        }
        if (targetStorage == null)
        {
            return false;
        }
        List<FarmStorageType> ownerTypes = ownerStorage.GetTypesInStorage();
        List<FarmStorageType> targetTypes = targetStorage.GetTypesInStorage();
        if (targetTypes.Count > 0 && targetTypes.AnySafe(i => !ownerTypes.Contains(i)))
        {
            return false;
        }
        if (targetStorage.IsFull(0.01))
        {
            return false;
        }
        if (!AreRequiredActionsInDesiredState())
        {
            return false;
        }
        return true;
    }
}
