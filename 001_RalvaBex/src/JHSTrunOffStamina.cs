/// <summary>
/// Runtime handler that pauses stamina depletion on the player group and fails the step if no
/// player group exists. LoadSaveSettings applies the pause again, so the effect is restored when
/// the base class calls it.
/// </summary>
public class JHSTrunOffStamina : JobStepHandler
{
	public JHSTrunOffStamina(JobHandler jobHandler,JobContainerData jobData) : base(jobHandler, jobData,false,null,false,true)
	{
	}

	public override void StartStep()
	{
		if(PlayerGroup == null)
		{
			jobHandler.StepFailed();
			return;
		}

		SetPlayerStaminaOff();
		jobHandler.StepDone();
	}

	public override void LoadSaveSettings()
	{
		SetPlayerStaminaOff();
	}

	private void SetPlayerStaminaOff()
    {
		this.PlayerGroup.playerStamina.PauseStaminaDepletion();
	}

    private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
}
