/*
 * Design asset for a step with no fields, checks or setup. It creates JHSTrunOffStamina, the
 * handler that pauses the player's stamina depletion.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Turn off stamina", fileName = "TurnOffStamina")]
public class JDSTrunOffStamina : JobStepDesignData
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
        // The handler fails the step when no player group exists and reapplies the pause through
        // LoadSaveSettings.
        return new JHSTrunOffStamina(jobHandler, jobData);
    }

    public override string StepName => "Turn off stamina";
    public override bool NeedToCreateHandler => true;
}
