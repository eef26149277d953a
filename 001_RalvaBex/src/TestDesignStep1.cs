/*
 * Minimal design step whose checks always pass and whose handler, TestStep1, finishes as soon as
 * it starts, so a job can run through the step pipeline without any game state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Test step 1", fileName = "Test1")]
public sealed class TestDesignStep1 : JobStepDesignData
{
	public override string			StepName => "Test step 1";
	public override bool			NeedToCreateHandler => true;
	
	public override JobStepDesignReturnHandler		CanExecuteStep(JobContainerData jobContainerData)
	{
		return JobStepDesignReturnHandler.CreateCanExecute();
	}
	
	public override JobStepDesignReturnHandler		SetupJobData(JobContainerData jobContainerData)
	{
		return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	public override JobStepHandler	CreateHandler(JobHandler jobHandler, JobContainerData jobData)
	{
		return new TestStep1(jobHandler, jobData);
	}
}
