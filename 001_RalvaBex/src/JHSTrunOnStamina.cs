/// <summary>
/// Runtime handler that resumes stamina depletion on the player group and fails the step if no
/// player group exists. LoadSaveSettings resumes it again, so the effect holds when the base class
/// calls it.
/// </summary>
public class JHSTrunOnStamina : JobStepHandler
{
	public JHSTrunOnStamina(JobHandler jobHandler,JobContainerData jobData) : base(jobHandler, jobData,false,null,false,true)
	{
	}

	public override void StartStep()
	{
		if(PlayerGroup == null)
		{
			jobHandler.StepFailed();
			return;
		}

		SetPlayerStaminaOn();
		jobHandler.StepDone();
	}

	public override void LoadSaveSettings()
	{
		SetPlayerStaminaOn();
	}

	private void SetPlayerStaminaOn()
	{
		this.PlayerGroup.playerStamina.ResumeStaminaDepletion();
	}

	private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
}
