using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// <summary>
/// Handles locking the seed choser taht is mounted on the PlayerVehicle. The current job, crop is checked and
/// automatically selects the correct crop type.
/// </summary>
public class SeedChoserLockOnJob : MonoBehaviour
{
    // <summary>
    // The seed chooser that will be locked. This is defined via the attachment.
    private SeedChoserAttachmentAction targetSeedChoser;

    // <summary>
    // The target VehicleAttachment that this component is attached to.
    private VehicleAttachment targetAttachment;

    // <summary>
    // Flag if the job instance is ready to start (initialization done) 
    private bool startReady;

    // <summary>
    // Flag if the seed chooser is already locked.
    private bool seedChoserLocked;

    // <summary>
    // Static instance referencing the current PlayerGroup.
    private static PlayerGroup PlayerGroup
    {
        get
        {
            return PlayerGroupManager.PlayerGroup;
        }
    }
    // <summary>
    // Static instance referencing the instance of the JobsManager.
    private static JobsManager JobsManager
    {
        get
        {
            return SingleSceneSingleton<JobsManager>.Instance;
        }
    }
    // <summary>
    // Static instance referencing the instance of the FarmLand Manager.
    private static FarmlandManager FarmLandManager
    {
        get
        {
            return SingleSceneSingleton<FarmlandManager>.Instance;
        }
    }

    // <summary>
    /// Adds the SeedChooserJobLockInstance as component if all requirements are met.
    // </summary>
    public static bool AttemptAddComponent(GameObject targetObject, out SeedChoserLockOnJob seedChoserLockOnJob)
    {
        // The out value stays null on every failed check, so callers must test the return before
        // using it.
        seedChoserLockOnJob = null;

        // We probably want a seed chooser, so we fail here already if there is no attachment.
        var attachment = targetObject.GetComponent<VehicleAttachment>();
        if (attachment == null)
        {
            return false;
        }
        
        // Try get the SeedChoserAttachmentAction. This is the attachment that selects the crop for seeding in the
        // vanilla gameplay.
        var seedChooser = targetObject.GetComponent<SeedChoserAttachmentAction>();
        if (seedChooser == null)
        {
            return false;
        }

        // Make sure it is owned by the player (we don't want a custom seed chooser lock on job on a vehicle that is
        // ownded by an employee).
        if (!attachment.playerAttachmentData.isPlayerOwned && 
            !attachment.playerAttachmentData.isRented)
        {
            return false;
        }

        // Now that we are sure, lets add the seed chooser lock on job component.
        seedChoserLockOnJob = targetObject.AddComponent<SeedChoserLockOnJob>();

        // Set the attachment and seed chooser references.
        seedChoserLockOnJob.targetAttachment = attachment;
        // Both references are set right after AddComponent and before Start or Update can run, so
        // Update can rely on them being present.
        seedChoserLockOnJob.targetSeedChoser = seedChooser;

        // All good!
        return seedChoserLockOnJob;
    }

    // <summary>
    /// Initializes the SeedChooserJobLockInstance component and sets it to default state.
    // </summary>
    public void Awake()
    {
        // Start flips startReady only after every manager exists, so Update does nothing until
        // then.
        startReady = false;
        seedChoserLocked = false;
    }

    // <summary>
    /// Waiting until the required reference are present for this attachment.
    // </summary>
    private IEnumerator Start()
    {
        // Waiting for the required Player Group.
        while (PlayerGroup == null)
        {
            // A coroutine Start yields one frame per check, so the managers may appear in any
            // order and at any later frame.
            yield return null;
        }

        // Waiting for the required Jobs Manager.
        while (JobsManager == null)
        {
            yield return null;
        }

        // Waiting for the required Farm Land Manager.
        while (FarmLandManager == null)
        {
            yield return null;
        }

        // Lets go!
        startReady = true;
    }

    // <summary>
    /// Checks at each frame that the current job is active on the current standing field, and if that the seeding
    /// operation selected on both the vehicle.
    // </summary>
    private void Update()
    {
        // This component has to be ready.
        if (!startReady)
        {
            return;
        }

        // Holds FieldCropType.None whenever ShouldLockSeedChoser returns false.
        FieldCropType fieldCropType;

        // Check if the seed chooser should be locked to the crop of the current job.
        if (ShouldLockSeedChoser(out fieldCropType))
        {
            // We are in the correct state and can lock the seed chooser if not already done.
            if (!seedChoserLocked)
            {
                // Lets lock on the the type.
                targetSeedChoser.LockSeederType(fieldCropType);

                // Make sure we keep locked on job.
                seedChoserLocked = true;
            }
        }
        else
        {
            // We are in the wrong state and should unlock the seed chooser if it is currently locked.
            if (seedChoserLocked)
            {
                // Unlock the seed chooser, so the user can set it manually again.
                targetSeedChoser.UnLockSeederType();

                // Make sure we keep being unlocked
                seedChoserLocked = false;
            }
        }
    }

    // <summary>
    /// Checks that the current job is an active seeding job on the field that the player currently stands on, and
    /// that the attachment this component is attached to is connected to the vehicle the player is driving.
    // </summary>
    private bool ShouldLockSeedChoser(out FieldCropType fieldCropType)
    {
        // Callers get None on every early return, so the value is only meaningful when true is
        // returned.
        fieldCropType = FieldCropType.None;

        // Stop operation if no job is active.
        if (!JobsManager.IsCurrentJobActive)
        {
            return false;
        }

        // Get the field that the vehicle is above right now.
        var currentStandingFarmField = FarmLandManager.GetCurrentPlayerStandingOnFarmField();
        if (currentStandingFarmField == null)
        {
            return false;
        }

        // Get the current job and make sure it is on the field the player is standing on.
        var currentJobViewData = JobsManager.GetJobInformation();
        // Compares field references, so the job field and the standing field must be the same
        // instance.
        if (currentJobViewData.field != currentStandingFarmField)
        {
            return false;
        }

        // Check that the current job is a seeding job.
        if (currentJobViewData.jobType != JobTypes.Seeding)
        {
            return false;
        }

        // Get the vehicle the player is driving.
        var playerVehicle = PlayerGroup.vehicle;
        if (playerVehicle == null)
        {
            return false;
        }

        // We also would not want to touch the opperation if the attachment is not connected to the player vehicle.
        var connectedAttachments = playerVehicle.GetConnectedAttachments();
        // Only attachments connected to the vehicle the player drives are locked; a detached
        // seeder is unlocked on the next frame.
        if (!connectedAttachments.Contains(targetAttachment))
        {
            return false;
        }

        // The crop is read at the moment of locking; Update does not relock if the job crop
        // changes while still locked.
        fieldCropType = currentJobViewData.fieldCropType;
        return true;
    }
}
