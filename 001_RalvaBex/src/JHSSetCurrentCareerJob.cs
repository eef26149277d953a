/// <summary>
/// Runtime handler that stores its identifier as the jobs manager's current career job and
/// completes at once. JHSWaitForCurrentCareerJobComplete then waits until that identifier is
/// cleared.
/// </summary>
public class JHSSetCurrentCareerJob : JobStepHandler
{
	public JHSSetCurrentCareerJob(string jobIdentifier,JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData)
	{
		this.jobIdentifier = jobIdentifier;
	}

	public override void StartStep()
	{
		SingleSceneSingleton<JobsManager>.Instance.SetCurrentCareerJobIdentifier(jobIdentifier);
		jobHandler.StepDone();
	}

	private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;

	private string jobIdentifier;
}
