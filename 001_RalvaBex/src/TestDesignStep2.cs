/*
 * Design step whose checks always pass; it passes its serialized key and view design data to a
 * TestStep2 handler.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Test step 2", fileName = "Test2")]
public sealed class TestDesignStep2 : JobStepDesignData
{
	public JobStepViewDesignData 	viewDesignData;
	/// <summary>
	/// Defaults to F1. This class only hands the value to TestStep2, so what the key does depends
	/// on that handler.
	/// </summary>
	public KeyCode 					doneKeyPress 	= KeyCode.F1;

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
		return new TestStep2(jobHandler, jobData, doneKeyPress, viewDesignData);
	}

	public override string 	StepName => "Test step 2";
	public override bool 	NeedToCreateHandler => true;
}
