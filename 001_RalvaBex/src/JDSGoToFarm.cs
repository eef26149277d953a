/*
 * Design asset for a step that sends the player to the job's farm. It refuses to execute unless
 * the job data already holds a farm group with both a collider area and a farm marker. The handler
 * uses the area to detect arrival and the marker for the map position.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Go to farm", fileName = "GoToFarm")]
public class JDSGoToFarm : JobStepDesignData
{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        // The checks run in order and report the first missing piece. For example, a group with an
        // area but no marker fails with "farmMarker == null". FarmGroup is filled by a step such
        // as JDSSetFarm.
        if (jobContainerData.FarmGroup == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "farmGroup == null");

        if (jobContainerData.FarmGroup.farmColliderArea == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "farmColliderArea == null");

        if (jobContainerData.FarmGroup.farmMarker == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "farmMarker == null");

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSGoToFarm(jobHandler, jobData, viewDesignData);
    }

    public override string StepName => "Go to farm.";
    public override bool NeedToCreateHandler => true;
}
