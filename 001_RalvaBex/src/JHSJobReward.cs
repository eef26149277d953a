/// <summary>
/// Pays out a finished job. StartStep fails the step when the job has no farm group or the group's
/// owner cannot be found. Otherwise it adds reputationReward to the owner, pays moneyReward plus
/// bonusMoneyReward when rewardBonus is set or moneyReward alone otherwise, and reports StepDone.
/// Loading saved settings only stops JHSJobFialed background steps, without paying again.
/// </summary>
public class JHSJobReward : JobStepHandler
{
    public JHSJobReward(JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData, false, null, false, true) { }

    public override void StartStep()
    {
        base.StartStep();

        if(jobData.FarmGroup == null)
        {
            jobHandler.StepFailed();
            return;
        }

        FarmOwner owner = FarmOwnerManager.GetFarmOwner(jobData.FarmGroup.OwnerId);

        if(owner == null)
        {
            jobHandler.StepFailed();
            return;
        }

        // The failure background step is stopped and the penalty cleared before paying, so that
        // ending the job does not also run its Punish.
        jobHandler.StopBackgroundStepsWithType(typeof(JHSJobFialed));
        jobData.reputationPenalty = 0;

        owner.Reputation += jobData.reputationReward;

        if(jobData.rewardBonus)
            EconomyManager.AddMoney(jobData.moneyReward + jobData.bonusMoneyReward, PlayerTransactionType.Job);
        else
            EconomyManager.AddMoney(jobData.moneyReward, PlayerTransactionType.Job);

        jobHandler.StepDone();
    }

    public override void LoadSaveSettings()
    {
        jobHandler.StopBackgroundStepsWithType(typeof(JHSJobFialed));
    }

    PlayerEconomyManager EconomyManager { get { return PlayerEconomyManager.Instance; } }
    FarmOwnersManager FarmOwnerManager { get { return FarmOwnersManager.Instance; } }
}
