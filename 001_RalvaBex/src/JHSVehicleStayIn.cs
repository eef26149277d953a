using UnityEngine;

/// <summary>
/// Background step: the next step starts at once, and the job fails when the player leaves the
/// job's spawned vehicle, until JHSVehicleStayInStop ends the check.
/// </summary>
public class JHSVehicleStayIn : JobStepHandler
{
    public JHSVehicleStayIn(JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData, false, null, true)
    {
    }

    public override void StartStep()
    {
        jobHandler.BackgroundStepAndStartNext();
    }

    public override void Update()
    {
        if (PlayerGroup.vehicle == null || PlayerGroup.vehicle != Equipment.GetVehicleByGuid(jobData.spawnedVehicleGUID))
        {
            jobHandler.StepFailed();
        }
    }

    private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
    private EquipmentManager Equipment => SingleSceneSingleton<EquipmentManager>.Instance;
}
