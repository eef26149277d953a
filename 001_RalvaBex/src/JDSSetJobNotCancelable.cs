/*
 * Design asset for a step with no handler that marks the job as not cancelable.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Set job not cancelable", fileName = "SetJobNotCancelable")]
public class JDSSetJobNotCancelable : JobStepDesignData
{
    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        // The flag is written in both CanExecuteStep and SetupJobData, so it is set whichever of
        // the two the job system runs. CanExecuteStep never refuses.
        jobContainerData.canBeCanceled = false;
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        jobContainerData.canBeCanceled = false;
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }

    public override string StepName => "Set job not cancelable";
    public override bool NeedToCreateHandler => false;
}
