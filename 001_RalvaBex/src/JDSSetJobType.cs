/*
 * Design asset for a handler-less step that writes its inspector-chosen job type into the job
 * data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Set job type", fileName = "SetJobType")]
public class JDSSetJobType : JobStepDesignData
{
    [SerializeField]
    private JobTypes selectedJobType;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        // The type is written in both CanExecuteStep and SetupJobData, so the job data carries it
        // after either call. The execute check never refuses.
        jobContainerData.selectedJobType = selectedJobType;
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        jobContainerData.selectedJobType = selectedJobType;
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }

    public override string StepName => "Set job type";
    public override bool NeedToCreateHandler => false;
}
