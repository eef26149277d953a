/*
 * Turns the job type chosen by an earlier check step into the actual field work step. It checks
 * that the field still needs that work, adds the time the work takes to the job, and builds the
 * JHSFieldProgress handler with a localized description key. CheckProgressAllowed is shared by
 * CanExecuteStep and SetupJobData, so a field that has changed since the check fails setup.
 * SetupJobData needs selectedJobType already written, and its addition to targetJobTime is what
 * the reward step later bases pay on.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field progression step", fileName = "FieldProgression")]
public class JDSFieldProgress : JobStepDesignData
{
    /// <summary>
    /// Description keys, one per job type, chosen in CreateHandler from selectedJobType; the marker
    /// type is used for every job type.
    /// </summary>
    [SerializeField] string descriptionPlowingKey = "job_step_description_progress_plowing";
    [SerializeField] string descriptionCultivatingKey = "job_step_description_progress_cultivating";
    [SerializeField] string descriptionSeedingKey = "job_step_description_progress_seeding";
    [SerializeField] string descriptionHarvestingKey = "job_step_description_progress_harvesting";
    [SerializeField] string descriptionChoppingKey = "job_step_description_progress_chopping";
    [SerializeField] string descriptionWateringKey = "job_step_description_progress_watering";
    [SerializeField] string descriptionFertilizingKey = "job_step_description_progress_fertilizing";
    [SerializeField] string descriptionSprayingKey = "job_step_description_progress_spraying";
    [SerializeField] string descriptionMarkerType = "map_go_to_location";

    /// <summary>
    /// Passed unchanged to the handler's view data.
    /// </summary>
    [SerializeField] [RFSInputAttribute]
    string[] actions = new string[0];

    public override string StepName 
    {
        get { return "Field progression"; }
    }

    public override bool NeedToCreateHandler
    {
        get{ return true;}
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");

        // If the job type is still unset here, CheckProgressAllowed returns false and the step is
        // rejected.
        if(!CheckProgressAllowed(jobContainerData))
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "Field state higher than threshold that allows for a job");

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        // Without a job type from an earlier check step, CheckProgressAllowed has nothing to test,
        // so setup stops here.
        if(jobContainerData.selectedJobType == JobTypes.None)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "selectedJobType == JobTypes.None");

        if(!CheckProgressAllowed(jobContainerData))
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "Field state higher than threshold that allows for a job");
        
        // Example: a 2.5-hectare field with a per-hectare time of 600 adds 1500 to targetJobTime;
        // the product is truncated to int, and += builds on whatever earlier steps added.
        DataSettings jobFiieldCompletionTimePerHectare = DataSheet.SettingsModel.GetById("jobs_field_complation_time_perhectare");
        float timePerHectare = jobFiieldCompletionTimePerHectare.GetFloatValue();

        jobContainerData.targetJobTime += (int)(jobContainerData.TargetField.FieldSizeHectare * timePerHectare);

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        JobStepViewDesignData jobStepData = new JobStepViewDesignData();

        // Job types without a case, such as Mowing or None, leave descriptionKey at whatever
        // JobStepViewDesignData starts with.
        switch(jobData.selectedJobType)
        {
            case JobTypes.Plowing:
                jobStepData.descriptionKey = descriptionPlowingKey;
                break;

            case JobTypes.Cultivating:
                jobStepData.descriptionKey = descriptionCultivatingKey;
                break;

            case JobTypes.Seeding:
                jobStepData.descriptionKey = descriptionSeedingKey;
                break;
                
            case JobTypes.Harvesting:
                jobStepData.descriptionKey = descriptionHarvestingKey;
                break;
                
            case JobTypes.Chopping:
                jobStepData.descriptionKey = descriptionChoppingKey;
                break;
                
            case JobTypes.Watering:
                jobStepData.descriptionKey = descriptionWateringKey;
                break;
                
            case JobTypes.Fertilizing:
                jobStepData.descriptionKey = descriptionFertilizingKey;
                break;
                
            case JobTypes.Spraying:
                jobStepData.descriptionKey = descriptionSprayingKey;
                break;
        }
        
        jobStepData.descriptionMarkerType = descriptionMarkerType;
        jobStepData.actions = actions;

        return new JHSFieldProgress(jobStepData, jobHandler, jobData);
    }

    /// <summary>
    /// Compares the field's current value for the selected job with a threshold read from the
    /// settings sheet. Plowing, cultivating, seeding and the three stat jobs pass while the value
    /// is at or below the threshold. The harvester jobs pass only once coverage of selectedCropType
    /// is at or above the high coverage threshold. Any other job type, including None, returns
    /// false.
    /// </summary>
    bool CheckProgressAllowed(JobContainerData jobData)
    {
        float state = 0;
        float threshold = 0;

        switch(jobData.selectedJobType)
        {
            case JobTypes.Plowing:
                state = jobData.TargetField.PercentagePlowed;
                threshold = DataSheet.SettingsModel.GetById("job_plow_low_threshold").GetFloatValue();

                return state <= threshold;

            case JobTypes.Cultivating:
                state = jobData.TargetField.PercentageCultivated;
                threshold = DataSheet.SettingsModel.GetById("job_cultivate_low_threshold").GetFloatValue();

                return state <= threshold;

            // Seeding measures coverage of the selected crop and compares it with the cultivate
            // low threshold setting.
            case JobTypes.Seeding:
                state = jobData.TargetField.GetCropCoverage(jobData.selectedCropType);
                threshold = DataSheet.SettingsModel.GetById("job_cultivate_low_threshold").GetFloatValue();

                return state <= threshold;

            // Example: with a high coverage threshold of 0.95, coverage 0.97 allows harvesting and
            // 0.9 does not.
            case JobTypes.Mowing:
            case JobTypes.Harvesting:
            case JobTypes.Chopping:
                state = jobData.TargetField.GetCropCoverage(jobData.selectedCropType);
                threshold = DataSheet.SettingsModel.GetById("job_growth_cover_high_threshold").GetFloatValue();

                return state >= threshold;

            case JobTypes.Watering:
                state = jobData.TargetField.PercentageWatered;
                threshold = DataSheet.SettingsModel.GetById("job_watering_threshold").GetFloatValue();

                return state <= threshold;

            case JobTypes.Fertilizing:
                state = jobData.TargetField.PercentageNutrated;
                threshold = DataSheet.SettingsModel.GetById("job_fertilizing_threshold").GetFloatValue();

                return state <= threshold;

            case JobTypes.Spraying:
                state = jobData.TargetField.PercentageNoninfested;
                threshold = DataSheet.SettingsModel.GetById("job_spraying_threshold").GetFloatValue();

                return state <= threshold;
        }

        return false;
    }
}
