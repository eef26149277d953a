/// <summary>
/// Runtime handler that buys a farm within a single StartStep. If the economy manager says the
/// price is affordable, it makes "Player_1" the farm group owner, charges the price, adds the
/// borrow amount to the loan, runs the achievement check when that manager exists, and completes.
/// Otherwise it fails the step before changing anything.
/// </summary>
public class JHSPurchaseFarm : JobStepHandler
{
	public JHSPurchaseFarm(string farmIdentifier, int purchasePrice, int borrowAmount, JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData)
	{
		this.farmIdentifier = farmIdentifier;
		this.purchasePrice = purchasePrice;
		this.borrowAmount = borrowAmount;
	}

	public override void StartStep()
	{
		if (!SingleSceneSingleton<PlayerEconomyManager>.Instance.CanPurchaseForPrice(purchasePrice))
		{
			jobHandler.StepFailed();
			return;
		}

		SingleSceneSingleton<FarmGroupsManager>.Instance.SetFarmGroupOwner(farmIdentifier, "Player_1");

		SingleSceneSingleton<PlayerEconomyManager>.Instance.PerformPurchase(purchasePrice, PlayerTransactionType.Other, false);
		// The loan increase follows the charge, so the player is left holding the borrowed sum as
		// debt.
		SingleSceneSingleton<PlayerEconomyManager>.Instance.IncreaseLoanAmount(borrowAmount);

		if (SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists)
		{
			SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.CheckBuyFarmInCareer();
		}

		jobHandler.StepDone();
	}

	private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;

	string farmIdentifier;
	int purchasePrice;
	int borrowAmount;
}
