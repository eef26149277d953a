/*
 * Computes the money and reputation a job pays and hands payment to the JHSJobReward handler.
 * SetupJobData needs a nonzero targetJobTime from earlier steps and reads the reward rates from
 * the settings sheet. It stores the base reward, the bonus amount and whether the bonus applies in
 * JobContainerData.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Reward money&rep", fileName = "RewardMoney&Rep")]
public class JDSJobReward : JobStepDesignData
{
    public override string StepName 
    {
        get { return "Rewarding money and reputation"; }
    }

    public override bool NeedToCreateHandler
    {
        get {return true;}
    }

    private const string jobRewardMoneyHourIdentifier = "job_reward_per_hour";
    private const string jobRewardMoneyEquipmentHourBonusIdentifier = "job_reward_equipment_bonus_per_hour";
    private const string jobRewardReputationIdentifier = "job_reward_reputation";

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanExecute();   
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        if(jobContainerData.targetJobTime == 0)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "targetJobTime == 0");

        jobContainerData.reputationReward = DataSheet.SettingsModel.GetById(jobRewardReputationIdentifier).GetFloatValue();

        float moneyRewardTime = DataSheet.SettingsModel.GetById(jobRewardMoneyHourIdentifier).GetFloatValue();
        // The hourly rate is divided by 3600, multiplied by targetJobTime and then truncated: a
        // rate of 1800 and a targetJobTime of 600 give 300.
        jobContainerData.moneyReward = (int)((moneyRewardTime / 60 / 60) * jobContainerData.targetJobTime);

        float moneyRewardBonusTime = DataSheet.SettingsModel.GetById(jobRewardMoneyEquipmentHourBonusIdentifier).GetFloatValue();
        // The bonus counts only when the job spawns no attachments and no vehicle; its amount is
        // computed either way.
        jobContainerData.rewardBonus = jobContainerData.spawnAttachmentIdentifiers.Count == 0 && string.IsNullOrEmpty(jobContainerData.spawnVehicleIdentifier);
        jobContainerData.bonusMoneyReward = (int)((moneyRewardBonusTime / 60 / 60) * jobContainerData.targetJobTime);

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSJobReward(jobHandler, jobData);
    }
}
