/// <summary>
/// Runtime handler that sets the current career job identifier to null and completes at once, which
/// releases a running JHSWaitForCurrentCareerJobComplete step.
/// </summary>
public class JHSClearCurrentCareerJob : JobStepHandler
{
	public JHSClearCurrentCareerJob(JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData)
	{
	}

	public override void StartStep()
	{
		SingleSceneSingleton<JobsManager>.Instance.SetCurrentCareerJobIdentifier(null);
		jobHandler.StepDone();
	}
	private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
}
