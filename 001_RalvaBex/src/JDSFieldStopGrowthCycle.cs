using UnityEngine;

/// <summary>
/// This is a potential usefull step for the career and challenge mode. It stops the auto and
/// net growth cycle of the JobContainerData.targetField.
/// </summary>
[CreateAssetMenu(menuName = "Job Steps/Field stop growth cycle", fileName = "FieldStopGrowthCycle")]
public class JDSFieldStopGrowthCycle : JobStepDesignData
	{
	/// <summary>
	/// Only a target field is needed. The actual pause happens in the handler.
	/// </summary>
	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
		{
		if (jobContainerData.TargetField == null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");
			}

		return JobStepDesignReturnHandler.CreateCanExecute();
		}

	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
		{
		return JobStepDesignReturnHandler.CreateCanSetupData();
		}

	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
		{
		return new JHSFieldStopGrowthCycle(jobHandler, jobData);
		}

	public override string StepName => "Field stop growth cycle";
	/// <summary>
	/// A handler is required because the pause has to be undone when the job ends.
	/// </summary>
	public override bool NeedToCreateHandler => true;
	}
