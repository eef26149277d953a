/*
 * Cycles the sower collection's active crop type through the seed types in its attachment sheet
 * data, offers the cycle as one attachment action, and raises onSeedChanged with each new type.
 * Awake registers the toggle action. InitializeData runs once, from Start or from LockSeederType,
 * and loads the allowed types, finds the current type's index, then advances one step. While
 * locked, the toggle does nothing, so a type set by LockSeederType stays until UnLockSeederType.
 */
using System;
using System.Linq;
using UnityEngine;

public class SeedChoserAttachmentAction : BaseVehicleAttachmentAction
{
    public delegate void SeedChangedEvent(FieldCropType selectedType);
    public event SeedChangedEvent onSeedChanged;

    public SowerCollection sowerCollection;
    FieldCropType[] allowedTypes;
    private int currentIndex;
    private bool lockedSowerType;
    private AttachmentAction toggleAction;
    private bool initialized;

    private void Awake()
    {
        IsWorkModeAction = false;
        initialized = false;
        lockedSowerType = false;
        // -1 marks "no position yet"; the first SetNextSowerType turns it into 0.
        currentIndex = -1;

        // The toggle calls the SetNextSowerType overload that takes a completion callback.
        toggleAction = new AttachmentAction(actionIdentifier, SetNextSowerType, "AttachmentAction1");
        availableActions.Add(toggleAction);
    }

    protected override void Start()
    {
        base.Start();
        InitializeData();
    }

    public void LockSeederType(FieldCropType cropType)
    {
        InitializeData();
        lockedSowerType = true;

        sowerCollection.ActiveCropType = cropType;
        // IndexOf gives -1 when cropType is not among the allowed types; GetCurrentSelectedType
        // then reports the first allowed type even though cropType stays active.
        currentIndex = allowedTypes.ToList().IndexOf(sowerCollection.ActiveCropType);
        TriggerOnSeedChanged(sowerCollection.ActiveCropType);
        toggleAction.actionIdentifier = sowerCollection.ActiveCropType.GetSelectedKey();
    }


    private void InitializeData()
    {
        if (initialized)
            return;

        allowedTypes = sowerCollection.vehicleAttachment.sheetData.SeedTypes;
        currentIndex = allowedTypes.ToList().IndexOf(sowerCollection.ActiveCropType);
        TriggerOnSeedChanged(sowerCollection.ActiveCropType);
        toggleAction.actionIdentifier = sowerCollection.ActiveCropType.GetSelectedKey();

        // This moves past the type that was active. With types [A, B, C] and B active, the index
        // goes from 1 to 2, so C ends up active. If the active type is not listed, the index goes
        // from -1 to 0 and A is chosen.
        SetNextSowerType();
        initialized = true;
    }

    public void UnLockSeederType()
    {
        lockedSowerType = false;
    }

    public FieldCropType GetActiveCropType()
    {
        return sowerCollection.ActiveCropType;
    }

    public override void SetActionState()
    {
        
    }

    private void SetNextSowerType(Action onFinished)
    {
        SetNextSowerType();
        onFinished?.Invoke();
    }

    private void SetNextSowerType()
    {
        if (lockedSowerType)
            return;

        currentIndex++;
        // This wraps around the list: with three types, index 3 becomes 0.
        if (currentIndex >= allowedTypes.GetLength(0))
            currentIndex -= allowedTypes.GetLength(0);

        if (allowedTypes.GetLength(0) > 0)
        {
            sowerCollection.ActiveCropType = allowedTypes[currentIndex];
            TriggerOnSeedChanged(sowerCollection.ActiveCropType);
            toggleAction.actionIdentifier = sowerCollection.ActiveCropType.GetSelectedKey();
        }
        else
        {
            // In this branch no event is raised and the action identifier is left as it was.
            sowerCollection.ActiveCropType = FieldCropType.None;
        }
    }

    public FieldCropType GetCurrentSelectedType()
    {
        // The stored index is preferred; it is -1 only when the active type was missing from the
        // list.
        if(allowedTypes.GetLength(0) > 0 && currentIndex != -1)
        {
            return allowedTypes[currentIndex];
        }
        else if(allowedTypes.GetLength(0) > 0)
        {
            return allowedTypes[0];
        }
        else
        {
            return FieldCropType.None;
        }
    }

    private void TriggerOnSeedChanged(FieldCropType selectedType)
    {
        onSeedChanged?.Invoke(selectedType);
    }

    public override void TriggerStateChange()
    {
        
    }
}
