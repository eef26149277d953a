/// <summary>
/// Runtime handler that starts the tutorial job, records its identifier as the current career job,
/// and completes immediately. A following wait step then blocks until that identifier is cleared.
/// </summary>
public class JHSStartTutorial : JobStepHandler
{
	public JHSStartTutorial(string tutorialJobIdentifier,JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData)
	{
		this.tutorialJobIdentifier = tutorialJobIdentifier;
	}

	public override void StartStep()
	{
		Jobs.StartTutorialJob();
		Jobs.SetCurrentCareerJobIdentifier(tutorialJobIdentifier);
		jobHandler.StepDone();
	}

	private JobsManager Jobs => SingleSceneSingleton<JobsManager>.Instance;
	private string tutorialJobIdentifier;
}
