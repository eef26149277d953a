/*
 * Resolves a field from a serialized identifier and stores it as the job's target field during the
 * can-execute check, so later steps that need a target field find it already set. It creates no
 * handler, and its setup stage always succeeds.
 */
using UnityEngine;

/// <summary>
/// This is a potential usefull step for the career mode. It allows for setting up a
/// JobContainerData.targetField with only the field identifier
/// </summary>
[CreateAssetMenu(menuName = "Job Steps/Field set target", fileName = "FieldSetTarget")]
public class JDSFieldSetTarget : JobStepDesignData
{
	[SerializeField] private string setFieldIdentifier = string.Empty;

	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
	{
		// Refuses when a target field is already set, so this step never overwrites a field chosen
		// by an earlier step.
		if (jobContainerData.TargetField != null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "jobContainerData.targetField != null");
			}

		if (FarmlandManager.Exists == false)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "!FarmlandManager.Exists");
			}

		// The lookup goes through the manager singleton checked above; a null result blocks the
		// step and leaves TargetField unset.
		FarmField field = Farmlands.GetFarmField(setFieldIdentifier);
		if (field == null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "field == null");
			}

		jobContainerData.TargetField = field;

		return JobStepDesignReturnHandler.CreateCanExecute();
	}

	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
	{
		return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData) => null;
	public override string StepName => "Field set target";
	public override bool NeedToCreateHandler => false;
	private FarmlandManager Farmlands => FarmlandManager.Instance;
}
