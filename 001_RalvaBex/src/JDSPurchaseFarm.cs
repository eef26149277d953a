/*
 * Design asset for a step that buys a farm for the player. Its three inspector fields go to
 * JHSPurchaseFarm, which charges the price, transfers ownership and adds a loan.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Purchase farm", fileName = "PurchaseFarm")]
public class JDSPurchaseFarm : JobStepDesignData
{
    [SerializeField]
    private string farmIdentifer;
    [SerializeField]
    private int farmPrice;
    /// <summary>
    /// Added to the player's loan right after the price is charged. A later JHSCheckDebtPayedBack
    /// step can then wait for the loan to return to zero.
    /// </summary>
    [SerializeField]
    private int borrowAmountOnPurchase;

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
        return new JHSPurchaseFarm(farmIdentifer, farmPrice, borrowAmountOnPurchase, jobHandler, jobData);
    }

    public override string StepName => "Purchase the farm.";
    public override bool NeedToCreateHandler => true;
}
