/*
 * Design asset for a step that sends the player to a target field. Execution is allowed only when
 * the job data has a target field that carries a map marker, which the handler hides and replaces
 * with a job map marker.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Go to field", fileName = "GoToField")]
public class JDSGoToField : JobStepDesignData
{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        // The field is not assigned here, so it must already be in the job data when this check
        // runs.
        if (jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");

        if (jobContainerData.TargetField.mapMarker == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "mapMarker == null");

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSGoToField(jobHandler, jobData, viewDesignData);
    }

    public override string StepName => "Go to field.";
    public override bool NeedToCreateHandler => true;
}
