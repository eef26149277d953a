/// <summary>
/// Runtime handler that polls the player's loan on every Update and completes the step once the
/// loan is exactly zero. It skips the check while no economy manager exists.
/// </summary>
public class JHSCheckDebtPayedBack : JobStepHandler
{
	public JHSCheckDebtPayedBack(JobHandler jobHandler,JobContainerData jobData,JobStepViewDesignData viewDesignData) : base(jobHandler, jobData, true, viewDesignData)
	{
	}

	public override void Update()
	{
		if (!SingleSceneSingleton<PlayerEconomyManager>.Exists)
			return;

		if (PlayerEconomy.GetPlayersLoan == 0)
			jobHandler.StepDone();
	}

	PlayerEconomyManager PlayerEconomy => SingleSceneSingleton<PlayerEconomyManager>.Instance;
}
