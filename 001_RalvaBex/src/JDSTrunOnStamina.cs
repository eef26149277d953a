/*
 * Design asset for a step with no fields, checks or setup. It creates JHSTrunOnStamina, the
 * handler that resumes the player's stamina depletion.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Turn on stamina", fileName = "TurnOnStamina")]
public class JDSTrunOnStamina : JobStepDesignData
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
        // The handler fails the step when no player group exists and resumes depletion again
        // through LoadSaveSettings.
        return new JHSTrunOnStamina(jobHandler, jobData);
    }

    public override string StepName => "Turn on stamina";
    public override bool NeedToCreateHandler => true;
}
