/// <summary>
/// This runs as a background step. It hooks Punish to the job-end event, and JHSJobReward clears
/// the penalty when the job succeeds.
/// </summary>
public class JHSJobFialed : JobStepHandler
{
    public JHSJobFialed(JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData, false, null, 
                                                                                true, true) { }

    /// <summary>
    /// Fails at once when there is no penalty to apply or no FarmOwnersManager. Otherwise it hooks
    /// Punish to the job end and moves to the background so the next step starts.
    /// </summary>
    public override void StartStep()
    {
        if(jobData.reputationPenalty == 0)
        {
            jobHandler.StepFailed();
            return;
        }

        if(!FarmOwnersManager.Exists)
        {
            jobHandler.StepFailed();
            return;
        }

        jobHandler.Cleaner.OnJobEndsEvents += Punish;

        jobHandler.BackgroundStepAndStartNext();
    }

    /// <summary>
    /// Hooks Punish again when settings are loaded, without the checks StartStep makes.
    /// </summary>
    public override void LoadSaveSettings()
    {
        jobHandler.Cleaner.OnJobEndsEvents += Punish;
    }

    /// <summary>
    /// Returns silently if the job data, farm group or owner is missing. The amount subtracted is
    /// whatever reputationPenalty holds at that moment, so a cleared penalty subtracts nothing.
    /// </summary>
    void Punish()
    {
        if(jobData == null)
            return;

        if(jobData.FarmGroup == null)
            return;

        FarmOwner owner = FarmOwnersManager.GetFarmOwner(jobData.FarmGroup.OwnerId);

        if(owner == null)
            return;

        owner.Reputation -= jobData.reputationPenalty;
    }

    FarmOwnersManager FarmOwnersManager { get { return FarmOwnersManager.Instance; } }
}
