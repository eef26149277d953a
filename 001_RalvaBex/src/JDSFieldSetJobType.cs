using UnityEngine;

/// <summary>
/// This is a usefull job design step for career mode. If the job is able to be canceled
/// The job type will be set and the field target state will be setup accordingly to the
/// Selected jobTypes.
/// If the job is not of the cancelable type the data will not be loaded in the table but
/// is still used for the DLC(BuyAField)(.
/// </summary>
[CreateAssetMenu(menuName = "Job Steps/Field set job type step", fileName = "FieldSetJobTypeStep")]
public class JDSFieldSetJobType : JobStepDesignData
{
	[SerializeField] private JobTypes	setJobFieldType = JobTypes.None;
	[SerializeField] private FieldCropType	cropType = FieldCropType.None;

	/// <summary>
	/// Checks the field and job type, then records the job and crop type on the container so later
	/// steps can read them before setup runs.
	/// </summary>
	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
	{
		if (jobContainerData.TargetField == null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");
			}

		// JobTypes.None would leave every switch in this class with no matching case, so the field
		// would never be touched.
		if (setJobFieldType == JobTypes.None)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "setJobFieldType == JobTypes.None");
			}

		jobContainerData.selectedJobType = setJobFieldType;
		jobContainerData.selectedCropType = cropType;

		// A job that cannot be cancelled gets its field state set here already, during the check,
		// instead of waiting for SetupJobData.
		if (jobContainerData.canBeCanceled == false)
			{
			// We set it up here because it will prevent other details to not bug out
			// It can not be cancelled at this point so it is save to just edit the field as if
			// it where already done.
			SetupFieldState(jobContainerData);
			}

		return JobStepDesignReturnHandler.CreateCanExecute();
	}

	/// <summary>
	/// Each job type first resets the field through the stages before it, so the job starts from
	/// the state it needs. For example, Seeding runs Barren, Clear, Plow and Cultivate in that
	/// order, leaving a cultivated field ready to sow.
	/// </summary>
	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
	{
		switch (setJobFieldType)
			{
			case JobTypes.Plowing:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				break;

			case JobTypes.Cultivating:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				jobContainerData.TargetField.Plow();
				break;

			case JobTypes.Seeding:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				jobContainerData.TargetField.Plow();
				jobContainerData.TargetField.Cultivate();
				jobContainerData.TargetField.fieldData.cycleCropType = cropType;
				jobContainerData.selectedCropType = cropType;
				break;

			case JobTypes.Mowing:
			case JobTypes.Harvesting:
			case JobTypes.Chopping:
				// Crop jobs need a real crop to grow, so None fails setup here instead of
				// producing an empty harvestable field.
				if (cropType == FieldCropType.None)
					{
					return JobStepDesignReturnHandler.CreateFailedSetupData(this, "cropType == FieldCropType.None");
					}
				// The field is moved straight to a harvestable crop. SetupFieldState instead sows
				// the crop through the full reset chain.
				jobContainerData.TargetField.SetFieldCycleState(FarmFieldCycleStatesTypes.Growth, cropType, FieldCropGrowthStage.Harvestable, true);
				jobContainerData.selectedCropType = cropType;
				break;

			// Watering, Fertilizing and Spraying only change one field value and leave the crop
			// cycle as it is.
			case JobTypes.Watering:
				jobContainerData.TargetField.SetWaterLow();
				break;

			case JobTypes.Fertilizing:
				jobContainerData.TargetField.SetNutratedLow();
				break;

			case JobTypes.Spraying:
				jobContainerData.TargetField.SetNoninfestedLow();
				break;
			}

		// Set again here because SetupJobData can run without the earlier value from
		// CanExecuteStep still being in place.
		jobContainerData.selectedJobType = setJobFieldType;

		return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	/// <summary>
	/// Used only for jobs that cannot be cancelled. It mirrors SetupJobData, except that crop jobs
	/// sow through the whole chain with an argument of -25.
	/// </summary>
	private void SetupFieldState(JobContainerData jobContainerData)
	{
		switch (setJobFieldType)
			{
			case JobTypes.Plowing:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				break;

			case JobTypes.Cultivating:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				jobContainerData.TargetField.Plow();
				break;

			case JobTypes.Seeding:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				jobContainerData.TargetField.Plow();
				jobContainerData.TargetField.Cultivate();
				jobContainerData.TargetField.fieldData.cycleCropType = cropType;
				jobContainerData.selectedCropType = cropType;
				break;

			case JobTypes.Mowing:
			case JobTypes.Harvesting:
			case JobTypes.Chopping:
				jobContainerData.TargetField.Barren();
				jobContainerData.TargetField.Clear();
				jobContainerData.TargetField.Plow();
				jobContainerData.TargetField.Cultivate();
				jobContainerData.TargetField.Sow(cropType, -25);
				jobContainerData.selectedCropType = cropType;
				break;

			case JobTypes.Watering:
				jobContainerData.TargetField.SetWaterLow();
				break;

			case JobTypes.Fertilizing:
				jobContainerData.TargetField.SetNutratedLow();
				break;

			case JobTypes.Spraying:
				jobContainerData.TargetField.SetNoninfestedLow();
				break;
			}
	}

	/// <summary>
	/// This step does its work during check and setup, so it never creates a runtime handler.
	/// </summary>
	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData) => null;
	public override string			StepName	=> "Field set job type";
	public override bool			NeedToCreateHandler => false;
}
