/*
 * Runtime handler that shows its view data on start and completes the step during Update once the
 * player's money reaches the required amount.
 */
using UnityEngine;

public class JHSPlayerMoney : JobStepHandler
{
	public JHSPlayerMoney(int requiredAmount,JobHandler jobHandler,JobContainerData jobData,JobStepViewDesignData viewDesignData) : base(jobHandler, jobData, true, viewDesignData)
	{
		this.requiredAmount = requiredAmount;
	}

	public override void StartStep()
	{
		SetupViewData();
	}

	protected override void SetupViewData()
	{
		base.SetupViewData();
	}

	public override void Update()
	{
		float progress = CalculateProgress();

		if(progress >= 1)
		{
			jobHandler.StepDone();
			return;
		}
	}

	/// <summary>
	/// Returns money divided by the requirement, capped at 1. For example, 250 of 1000 gives 0.25,
	/// while 1200 returns 1 and ends the step.
	/// </summary>
	private float CalculateProgress()
	{
		int money = SingleSceneSingleton<PlayerEconomyManager>.Instance.data.GetMoneyAmount();

		if(money >= requiredAmount)
			return 1f;

		return (float)money / requiredAmount;
	}

	private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;

	private int requiredAmount;
}
