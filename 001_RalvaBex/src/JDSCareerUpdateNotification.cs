/*
 * Design asset for a job step that shows a career notification panel. It has no preconditions and
 * no setup work, and it hands its title and description keys to the runtime handler it creates.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Career update notification", fileName = "CareerUpdateNotification")]
public class JDSCareerUpdateNotification : JobStepDesignData
{
    [SerializeField]
    private string titelKey;
    [SerializeField]
    private string descriptionKey;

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
        // The keys pass through unchanged. JHSCareerUpdateNotification shows them and completes
        // the step when the player presses OK.
        return new JHSCareerUpdateNotification(jobHandler, jobData, titelKey, descriptionKey);
    }

    public override string StepName => "Career update notification.";
    public override bool NeedToCreateHandler => true;
}
