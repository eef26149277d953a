/*
 * Checks whether a growing crop needs watering, fertilizing or spraying and records the matching
 * job type. CanExecuteStep requires a target field whose cycle crop is at the Sapling, Halfway or
 * Harvestable stage and whose total crop coverage reaches the high coverage threshold. It then
 * passes only when the one stat chosen by fieldStatsJobType is below its threshold. SetupJobData
 * writes the same job type mapping without repeating any of these checks.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field check stats job", fileName = "FieldCheckStatsJob")]
public class JDSFieldCheckStatsJob : JobStepDesignData
{
    public enum FieldStatsJobType
    {
        Watering,
        Fertilizing,
        Spraying,
    }

    /// <summary>
    /// Picks the single stat this asset tests; the other two stats are never looked at by the same
    /// asset.
    /// </summary>
    [SerializeField]
    FieldStatsJobType fieldStatsJobType = FieldStatsJobType.Fertilizing;

    public override string StepName 
    {
        get { return "Field check stats job"; }
    }

    public override bool NeedToCreateHandler
    {
        get { return false; }
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");

        FieldCropGrowthStage fieldCropGrowthStage = jobContainerData.TargetField.GetCycleCropGrowthStage();

        // Any other growth stage fails here, before any settings are read.
        if(fieldCropGrowthStage != FieldCropGrowthStage.Harvestable && 
           fieldCropGrowthStage != FieldCropGrowthStage.Sapling &&
           fieldCropGrowthStage != FieldCropGrowthStage.Halfway)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "fieldCropGrowthStage != Harvestable/Sapling/Halfway");
        
        // Fallbacks used when any of the four settings is missing; a coverage threshold of 0.95
        // means the field must be almost fully covered.
        float growthCoverThreshold = 0.95f;
        float watingThreshold = 0.5f;
        float fertilizingThreshold = 0.5f;
        float sprayingThreshold = 0.5f;

        DataSettings growthCoverDataSettings = DataSheet.SettingsModel.GetById("job_growth_cover_high_threshold");        
        DataSettings wateringDataSettings = DataSheet.SettingsModel.GetById("job_watering_threshold");
        DataSettings fertilizingDataSettings = DataSheet.SettingsModel.GetById("job_fertilizing_threshold");
        DataSettings sprayingDataSettings = DataSheet.SettingsModel.GetById("job_spraying_threshold");

        if(growthCoverDataSettings != null &&
           wateringDataSettings != null &&
           fertilizingDataSettings != null &&
           sprayingDataSettings != null)
        {
            growthCoverThreshold = growthCoverDataSettings.GetFloatValue();
            watingThreshold = wateringDataSettings.GetFloatValue();
            fertilizingThreshold = fertilizingDataSettings.GetFloatValue();
            sprayingThreshold = sprayingDataSettings.GetFloatValue();
        }
        else
        {
            Debug.LogWarning("Could not load one of the job field stats from the data sheet.");
        }

        // Unlike the ground and seed checks, this one needs high coverage: with the default 0.95,
        // a field at 0.9 coverage is rejected.
        if(jobContainerData.TargetField.GetTotalCropCoverage() < growthCoverThreshold)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "GetTotalCropCoverage() > growthCoverThreshold");

        // Example: Watering with PercentageWatered 0.3 and the default 0.5 threshold selects
        // Watering, while at 0.6 it breaks out of the switch and the step is rejected.
        switch(fieldStatsJobType)
        {
            case FieldStatsJobType.Watering:
                if(jobContainerData.TargetField.PercentageWatered < watingThreshold)
                {
                    jobContainerData.selectedJobType = JobTypes.Watering;
                    return JobStepDesignReturnHandler.CreateCanExecute();
                }

                break;

            case FieldStatsJobType.Fertilizing:
                if(jobContainerData.TargetField.PercentageNutrated < fertilizingThreshold)
                {
                    jobContainerData.selectedJobType = JobTypes.Fertilizing;
                    return JobStepDesignReturnHandler.CreateCanExecute();
                }

                break;
                
            case FieldStatsJobType.Spraying:
                // Spraying is judged on the non-infested share, so a lower value triggers the job.
                if(jobContainerData.TargetField.PercentageNoninfested < sprayingThreshold)
                {
                    jobContainerData.selectedJobType = JobTypes.Spraying;
                    return JobStepDesignReturnHandler.CreateCanExecute();
                }

                break;
        }

        return JobStepDesignReturnHandler.CreateCanNotExecute(this, "All field stats are above the set treshold");
    }

    /// <summary>
    /// Only maps the configured stat to its job type; target field, growth stage and thresholds are
    /// not checked again here.
    /// </summary>
    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        switch(fieldStatsJobType)
        {
            case FieldStatsJobType.Watering:
                jobContainerData.selectedJobType = JobTypes.Watering;
                break;

            case FieldStatsJobType.Fertilizing:
                jobContainerData.selectedJobType = JobTypes.Fertilizing;
                break;
                
            case FieldStatsJobType.Spraying:
                jobContainerData.selectedJobType = JobTypes.Spraying;
                break;
        }

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }
}
