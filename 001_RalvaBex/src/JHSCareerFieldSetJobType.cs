using UnityEngine;

/// <summary>
/// This is a usefull job handler step for the career mode to setup fields jobs, ofcourse
/// this is not useful form a game play point of view but when the player leaves an
/// uncompleted job behind that is savable we want the field setuped just like the job
/// stated it would already be done like if the player where there.
/// </summary>
public class JHSCareerFieldSetJobType : JobStepHandler
	{
	[SerializeField] private JobTypes	setJobFieldType = JobTypes.None;
	[SerializeField] private FieldCropType 	cropType = FieldCropType.None;
	[SerializeField] private int		fieldIndex = 0;

	public JHSCareerFieldSetJobType(JobHandler jobHandler, JobContainerData jobData, JobStepViewDesignData designData,
		JobTypes setJobFieldType, FieldCropType cropType, int fieldIndex) : base(
		jobHandler, jobData, true, designData, false, false)
		{
		this.setJobFieldType	= setJobFieldType;
		this.cropType 		= cropType;
		this.fieldIndex 	= fieldIndex;
		}

	/// <summary>
	/// Sets the field up as if the earlier work were already done, using the saved field index
	/// instead of a field reference.
	/// </summary>
	public override void StartStep()
		{
		FarmField field = FarmlandManager.Instance.GetFieldWithFieldIndex(fieldIndex);

		switch (setJobFieldType)
			{
			case JobTypes.Plowing:
				// The crop arguments are fixed to Wheat and Sown for the non-growth states. In
				// these cases only the cycle state is meant to change.
				field.SetFieldCycleState(FarmFieldCycleStatesTypes.Clear, FieldCropType.Wheat, FieldCropGrowthStage.Sown, true);
				break;

			case JobTypes.Cultivating:
				field.SetFieldCycleState(FarmFieldCycleStatesTypes.Plow, FieldCropType.Wheat, FieldCropGrowthStage.Sown, true);
				break;

			case JobTypes.Seeding:
				field.SetFieldCycleState(FarmFieldCycleStatesTypes.Cultivate, FieldCropType.Wheat, FieldCropGrowthStage.Sown, true);
				jobData.selectedCropType = cropType;
				break;

			case JobTypes.Mowing:
			case JobTypes.Harvesting:
			case JobTypes.Chopping:
				// The crop type is mandatory for this step.
				if (cropType == FieldCropType.None)
					{
					// Failing returns before StepDone, so selectedJobType is left unchanged on
					// this path.
					jobHandler.StepFailed();
					return;
					}

				field.SetFieldCycleState(FarmFieldCycleStatesTypes.Growth, cropType, FieldCropGrowthStage.Harvestable, true);
				jobData.selectedCropType = cropType;
				break;
			case JobTypes.Watering:
				field.SetWaterLow();
				break;

			case JobTypes.Fertilizing:
				field.SetNutratedLow();
				break;

			case JobTypes.Spraying:
				field.SetNoninfestedLow();
				break;
			}

		jobData.selectedJobType = setJobFieldType;

		// Finishes in the same frame, so this handler never needs Update.
		jobHandler.StepDone();
		}

	private FarmlandManager FarmLandManager => FarmlandManager.Exists ? FarmlandManager.Instance : null;
	private MapManager MapManager => MapManager.Instance;
	}
