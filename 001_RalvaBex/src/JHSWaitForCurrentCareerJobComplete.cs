/// <summary>
/// Runtime handler that polls the jobs manager on each Update and completes once the current career
/// job identifier is null or empty, as it is after JHSClearCurrentCareerJob runs.
/// </summary>
public class JHSWaitForCurrentCareerJobComplete : JobStepHandler
{
	public JHSWaitForCurrentCareerJobComplete(JobHandler jobHandler, JobContainerData jobData, JobStepViewDesignData viewDesignData) : base(jobHandler, jobData, true, viewDesignData)
	{
	}

	public override void Update()
	{
		string currentCareerJobIdentifier = SingleSceneSingleton<JobsManager>.Instance.GetCurrentCareerJobIdentifier();

		if(string.IsNullOrEmpty(currentCareerJobIdentifier))
			jobHandler.StepDone();
	}
}
