using UnityEngine;

/// <summary>
/// The field progress step is designed to track a field progress specific the the job type /
/// crop type assosiated with the job / JobContainerData. This step tracks the progress on
/// one field (JobContainerData.targetField) as the player does work on the field. It can handle multiple gameplay
/// loops with save settings. The field need to be fully in the state of the selected jobType of the
/// JHS_CareerFieldSetJobType job step otherwise the first update call will wrongfully fail.
/// This step will remove its self and run done the moment the field progress checker passes the
/// completion threshold level set in this step's JD_FieldProgress design data. It also tracks the
/// needed time to complete the job and fails if it expires.
/// </summary>
public class JHSFieldProgress : JobStepHandler
	{
	[SerializeField][HideInInspector]
	private float 				startingProgress = 0f; 					// The % progress when job starts.

	private float 				completionThreshold = 0f;				// The completion threshold based on the job type.
	private float 				maxCompletionTimePerHectare = 0f;		// The max completion time based on the job type.
	/// <summary>
	/// Progress since the baseline, scaled to the range from 0 to 1. It starts at -1 until the
	/// first calculation.
	/// </summary>
	private float 				caculatingProgress = -1f;				// The progress that is caclulated whether or not the threshold is passed.
	private string		 		markerType;
	private MapManager MapManager => MapManager.Instance;

	public JHSFieldProgress(JobStepViewDesignData viewDesignData, JobHandler jobHandler, JobContainerData jobData) : 
		base(jobHandler, jobData, true, viewDesignData, false, false)
		{
		// Nothing to do here.
		}

	//========================================================================================

	public override void LoadExtraData(float data)
		{
		this.startingProgress = data;
		}

	public override float SaveExtraData()
		{
		return this.startingProgress;
		}

    /// <summary>
    /// Every precondition fails the step at once. The settings lookups also have to succeed before
    /// any per-job value is read.
    /// </summary>
    public override void StartStep()
        {
		if (jobData.selectedJobType == JobTypes.None)
			{
			jobHandler.StepFailed();
			return;
			}
		
		if (jobData.TargetField == null)
			{
			jobHandler.StepFailed();
			return;
			}

		if(jobData.selectedJobType == JobTypes.Seeding && jobData.selectedCropType == FieldCropType.None)
			{
			jobHandler.StepFailed();
			return;
			}
		
		if (DataSheet.SettingsModel == null)
			{
			jobHandler.StepFailed();
			return;
			}

		DataSettings completeThreshold = DataSheet.SettingsModel.GetById("jobs_field_complation_threshold");
		DataSettings maxOperationDurationPerHectare = DataSheet.SettingsModel.GetById("jobs_field_complation_time_perhectare");
		if (completeThreshold == null || maxOperationDurationPerHectare == null)
			{
			jobHandler.StepFailed();
			return;
			}

		// Setup starting progress
		switch (jobData.selectedJobType)
			{
			case JobTypes.Plowing:
				startingProgress = jobData.TargetField.PercentagePlowed;
				break;

			case JobTypes.Cultivating:
				startingProgress = jobData.TargetField.PercentageCultivated;
				break;

			case JobTypes.Seeding:
				startingProgress = jobData.TargetField.GetCropCoverage(jobData.selectedCropType);	// We want the coverage %.
				break;

			case JobTypes.Mowing:
			case JobTypes.Harvesting:
			case JobTypes.Chopping:
				// For crop removal, progress counts up as the coverage goes down. For example, 30%
				// coverage remaining gives 0.7.
				startingProgress = 1f - jobData.TargetField.GetCropCoverage(jobData.selectedCropType);	// We want the remaining coverage %.
				break;

			case JobTypes.Watering:
				startingProgress = jobData.TargetField.PercentageWatered;
				break;

			case JobTypes.Fertilizing:
				startingProgress = jobData.TargetField.PercentageNutrated;
				break;

			case JobTypes.Spraying:
				startingProgress = jobData.TargetField.PercentageNoninfested;
				break;
			}

		this.completionThreshold 			= completeThreshold.GetFloatValue();
		this.maxCompletionTimePerHectare 	= maxOperationDurationPerHectare.GetFloatValue();

		// We do not want to do this if we load from save.
		if (jobData.remainingStepComplationTime == 0f)
			{
			// Time estimation for this job
			jobData.remainingStepComplationTime = jobData.TargetField.FieldSizeHectare * this.maxCompletionTimePerHectare;
			}

		// Spawns a marker on the map to show the player where the field is.
		jobData.TargetField.mapMarker.gameObject.SetActive(false);
		Vector3 spawnPos = jobData.TargetField.mapMarker.transform.position;
		jobData.mapMarkers.Add(
			MapManager.CreateNewMapMarker(viewDesignData.descriptionMarkerType, spawnPos)
		);

		// Hooked to the end of the job so the marker is restored even when the job ends some other
		// way.
		jobHandler.Cleaner.OnJobEndsEvents += RemoveMarker;

		SetupViewData();

		// A field that already meets the threshold fails the step.
		if (CaculateProgressAndReturnDone(startingProgress))
			{
			jobHandler.StepFailed();
			}
		}

	/// <summary>
	/// Unsubscribes itself, so calling it from StepDone and again from the job-end event does no
	/// double work.
	/// </summary>
	private void RemoveMarker()
		{
		jobData.TargetField.mapMarker.gameObject.SetActive(true);
		jobHandler.Cleaner.OnJobEndsEvents -= RemoveMarker;
		jobHandler.Cleaner.CleanMapMarkers();
		}

	public override void Update()
		{
		// The timer runs before the progress check, so a job that runs out of time in the same
		// frame fails before it can count as done.
		UpdateTimeCaculationAndFialCheck();

		switch (jobData.selectedJobType)
			{
			case JobTypes.Plowing:
				PlowingUpdate();
				break;

			case JobTypes.Cultivating:
				CultivatingUpdate();
				break;

			case JobTypes.Seeding:
				SeedingUpdate();
				break;

			case JobTypes.Mowing:
			case JobTypes.Harvesting:
			case JobTypes.Chopping:
				HarvestingAndChoppingUpdate();
				break;

			case JobTypes.Watering:
				WateringUpdate();
				break;

			case JobTypes.Fertilizing:
				FertilizingUpdate();
				break;

			case JobTypes.Spraying:
				SprayingUpdate();
				break;
			}
		}

	//========================================================================================
	// Updates
	//========================================================================================

	private void PlowingUpdate()
		{
		if (CaculateProgressAndReturnDone(jobData.TargetField.PercentagePlowed))
			{
			StepDone();
			}
		}

	private void CultivatingUpdate()
		{
		if (CaculateProgressAndReturnDone(jobData.TargetField.PercentageCultivated))
			{
			StepDone();
			}
		}

	private void SeedingUpdate()
		{
		// Use the crop coverage percent because the visual infected crop states cover multiple states and could cause
		// odd job done calls
		if (CaculateProgressAndReturnDone(jobData.TargetField.GetCropCoverage(jobData.selectedCropType) * 1.35f))
			{
			StepDone();
			}
		}

	private void HarvestingAndChoppingUpdate()
		{
		if (CaculateProgressAndReturnDone(1f - jobData.TargetField.GetCropCoverage(jobData.selectedCropType)))
			{
			StepDone();
			}
		}

	private void WateringUpdate()
		{
		if (CaculateProgressAndReturnDone(jobData.TargetField.PercentageWatered))
			{
			StepDone();
			}
		}

	private void FertilizingUpdate()
		{
		if (CaculateProgressAndReturnDone(jobData.TargetField.PercentageNutrated))
			{
			StepDone();
			}
		}

	private void SprayingUpdate()
		{
		if (CaculateProgressAndReturnDone(jobData.TargetField.PercentageNoninfested))
			{
			StepDone();
			}
		}

	//========================================================================================
	// Checkers
	//========================================================================================
	private void StepDone()
		{
		RemoveMarker();
		jobHandler.StepDone();
		}

	/// <summary>
	/// Progress is normalised between the baseline and the threshold. For example, with a baseline
	/// of 0.2, a threshold of 0.9 and a current value of 0.55, the result is 0.5.
	/// </summary>
	private bool CaculateProgressAndReturnDone(float fieldJobProgress)
		{
		if (viewData == null)
			{
			return false;
			}

		float currentProgress = fieldJobProgress - startingProgress;
		float maxProgress = completionThreshold - startingProgress;
		// A baseline at or above the threshold counts as done at once, which also avoids dividing
		// by zero or a negative number.
		if (maxProgress <= 0f)		// It is possible that the startingProgress is already done
			{
			return true;
			}

		caculatingProgress = currentProgress / maxProgress;
		caculatingProgress = Mathf.Clamp01(caculatingProgress);
		viewData.progress = caculatingProgress;

		return caculatingProgress >= 1f;
		}

	private void UpdateTimeCaculationAndFialCheck()
		{
		// The completion time caculation
		jobData.remainingStepComplationTime -= Time.deltaTime;
		jobData.jobCompletedTime += Time.deltaTime;
		// The cast cuts off the fraction, so 4.9 seconds shows as 4.
		viewData.time = (int)jobData.remainingStepComplationTime;

		// The fail check for this step:
		if (jobData.remainingStepComplationTime <= 0f)
			{
			RemoveMarker();
			jobHandler.StepFailed();
			}
		}

	//========================================================================================
	// View Data Setup
	//========================================================================================

	protected override void SetupViewData()
		{
		viewData 					= new JobStepViewData(this.jobData);		
		viewData.stepDescription 	= viewDesignData.descriptionKey;
		viewData.showStepDescription 		= true;
		viewData.descriptionMarkerType		= viewDesignData.descriptionMarkerType;
		viewData.showProgressBar			= true;
		viewData.showTime					= true;
		viewData.actions					= viewDesignData.actions;
		}
	}
