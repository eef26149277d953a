/*
 * Design asset for a setup-only step that binds a farm group to the job by identifier. The binding
 * happens inside CanExecuteStep, which fills FarmGroup and farmerKey on success. No runtime
 * handler is created, so later steps such as JDSGoToFarm can rely on the group already being
 * present.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Set farm", fileName = "SetFarm")]
public class JDSSetFarm : JobStepDesignData
{
    [SerializeField]
    private string setFarmIdentifier = string.Empty;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        // A job that already has a farm group is rejected, so the farm is bound only once and
        // never overwritten.
        if (jobContainerData.FarmGroup != null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "jobContainerData.FarmGroup != null");

        if (!FarmGroupsManager.Exists)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "!FarmGroupsManager.Exists");

        FarmGroup farmGroup = FarmGroups.GetFarmGroup(setFarmIdentifier);

        if (farmGroup == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "farmGroup == null");

        // These fields are written only after all three checks pass, so a rejected check leaves
        // the job data untouched.
        jobContainerData.FarmGroup = farmGroup;
        jobContainerData.farmerKey = farmGroup.OwnerId;

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }

    public override string StepName => "Set farm";
    public override bool NeedToCreateHandler => false;

    private FarmGroupsManager FarmGroups => SingleSceneSingleton<FarmGroupsManager>.Instance;
}
