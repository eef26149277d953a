/*
 * Design asset for a step that holds the job until the current career job identifier is cleared.
 * It allows execution unconditionally, needs no setup, and gives its view data to
 * JHSWaitForCurrentCareerJobComplete.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Career Job Current Wait for Complete", fileName = "WaitForCurrentCareerJobComplete")]
public class JDSWaitForCurrentCareerJobComplete : JobStepDesignData
{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;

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
        // The handler polls the jobs manager on each Update rather than reacting to a callback.
        return new JHSWaitForCurrentCareerJobComplete(jobHandler, jobData, viewDesignData);
    }

    public override string StepName => "Wait for Current Career Job Complete";
    public override bool NeedToCreateHandler => true;
}
