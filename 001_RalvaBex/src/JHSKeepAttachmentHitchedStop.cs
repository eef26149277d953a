/// <summary>
/// Runtime handler that asks the job handler to stop background steps of type
/// JHSKeepAttachmentHitched, then completes immediately.
/// </summary>
public class JHSKeepAttachmentHitchedStop : JobStepHandler
{
	public JHSKeepAttachmentHitchedStop(JobHandler jobHandler,JobContainerData jobData) : base(jobHandler, jobData)
	{
	}

	public override void StartStep()
	{
		jobHandler.StopBackgroundStepsWithType(typeof(JHSKeepAttachmentHitched));
		jobHandler.StepDone();
	}
}
