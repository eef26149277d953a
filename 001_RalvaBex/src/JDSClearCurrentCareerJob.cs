/*
 * Design asset for a step that clears the current career job identifier. It has no fields, no
 * preconditions and no setup, and only creates the JHSClearCurrentCareerJob handler.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Career Job Current Clear", fileName = "ClearCurrentCareerJob")]
public class JDSClearCurrentCareerJob : JobStepDesignData
{
    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        // The handler sets the identifier to null, which JHSWaitForCurrentCareerJobComplete treats
        // as the career job being finished.
        return new JHSClearCurrentCareerJob(jobHandler, jobData);
    }

    public override string StepName => "Clear current career job.";
    public override bool NeedToCreateHandler => true;
}
