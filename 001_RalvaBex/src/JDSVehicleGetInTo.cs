/*
 * Design asset for a step that hands control to a JHSVehicleGetInTo handler with the view data;
 * setup is its only gate, rejecting jobs whose container data lacks a spawn vehicle identifier.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Vehicle go to step", fileName = "VehicleGoTo")]
public class JDSVehicleGetInTo : JobStepDesignData
{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        // Both null and empty identifiers fail setup, with a message naming the failed check.
        if (string.IsNullOrEmpty(jobContainerData.spawnVehicleIdentifier))
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "IsNullOrEmpty(spawnVehicleIdentifier)");
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSVehicleGetInTo(viewDesignData, jobHandler, jobData);
    }
    public override string StepName => "Vehicle go to";
    public override bool NeedToCreateHandler => true;

}
