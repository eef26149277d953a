/// <summary>
/// The outcome of a finished job for the job complete and job failed panels.
/// </summary>
public class JobEndViewData
{
    public string farmerKey;
    public int moneyReward;
    public int bonusMoneyReward;
    public bool rewardBonus;

    public JobEndViewData(JobContainerData jobData)
    {
        farmerKey = jobData.farmerKey;
        moneyReward = jobData.moneyReward;
        bonusMoneyReward = jobData.bonusMoneyReward;
        rewardBonus = jobData.rewardBonus;
    }
}
