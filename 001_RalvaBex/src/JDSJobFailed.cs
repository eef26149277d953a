/*
 * Design asset for the step that applies a failed job's outcome. During setup it reads the
 * reputation penalty from the settings sheet into the job data, and at run time it creates the
 * JHSJobFialed handler.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Reward job failed", fileName = "RewardJobFailed")]
public class JDSJobFailed : JobStepDesignData
{
    /// <summary>
    /// Settings row id that SetupJobData looks up to read the penalty as a float into
    /// reputationPenalty.
    /// </summary>
    const string jobPenaltyReputationIdentifier = "job_failed_reputation";

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        jobContainerData.reputationPenalty = DataSheet.SettingsModel.GetById(jobPenaltyReputationIdentifier).GetFloatValue();

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSJobFialed(jobHandler, jobData);
    }
    public override string StepName => "Reward job failed";
    public override bool NeedToCreateHandler => true;
}
