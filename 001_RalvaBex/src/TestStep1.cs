/*
 * Handler that logs a message and reports itself done immediately in StartStep.
 */
using UnityEngine;

public class TestStep1 : JobStepHandler
{
	public TestStep1(JobHandler jobHandler, JobContainerData jobData)
		: base(jobHandler, jobData, false, null, false, false)
		{
		}

	public override void StartStep()
		{
		Debug.Log("Step 1 done at start");
		jobHandler.StepDone();
		}
}
