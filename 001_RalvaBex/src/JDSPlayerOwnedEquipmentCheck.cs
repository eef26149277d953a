/*
 * Job step that is checked entirely during setup: it collects the identifiers of the vehicles and
 * attachments the player owns, and fails setup if any configured equipment entry is missing from
 * them. No runtime handler is needed, so CreateHandler returns null and NeedToCreateHandler is
 * false to match.
 */
using LinqExtensions;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Check player owns attachments", fileName = "CheckPlayerOwnsAttachments")]
public class JDSPlayerOwnedEquipmentCheck : JobStepDesignData
{
    [SerializeField]
    private List<string> playerEquipment;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        /*Get str ids of the player owned vehicles and attachments*/
        List<PlayerVehicle> playerOwnedVehicles = Equipment.GetPlayerOwnedVehicles();
        List<VehicleAttachment> playerOwnedAttachments = Equipment.GetPlayerOwnedAttachments();
        // Vehicle type identifiers and attachment identifiers are merged into one list, so an
        // entry in playerEquipment may name either kind.
        List<string> playerOwnedList = playerOwnedVehicles.SelectSafeList(x => x.typeIdentifier);
        playerOwnedList.AddRange(playerOwnedAttachments.SelectSafeList(x => x.AttachmentIdentifier));

        /*You don't own everything that the job requires, error out*/
        bool playerOwnsAllEquipment = !playerEquipment.ExceptSafe(playerOwnedList).AnySafe();
        if (!playerOwnsAllEquipment)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, $"Player does not own all equipment defined");
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }
    public override string StepName => "Check Player Owns Attachments";
    public override bool NeedToCreateHandler => false;

    /// <summary>
    /// Resolved from the scene singleton on each access rather than cached.
    /// </summary>
    private EquipmentManager Equipment => SingleSceneSingleton<EquipmentManager>.Instance;

}
