/*
 * Design asset for a step that completes once the player holds at least a set amount of money. It
 * has no preconditions or setup and gives the amount and view data to JHSPlayerMoney.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Player Money Requirement", fileName = "PlayerMoneyRequirement")]
public class JDSPlayerMoney : JobStepDesignData
{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;
    [SerializeField]
    private int requiredAmount;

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
        return new JHSPlayerMoney(requiredAmount, jobHandler, jobData, viewDesignData);
    }

    public override string StepName => "Earn enough money.";
    public override bool NeedToCreateHandler => true;
}
