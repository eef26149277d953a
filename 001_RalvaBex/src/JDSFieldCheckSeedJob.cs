/*
 * Decides whether a field is ready to be seeded and, if so, records Seeding as the job type.
 * CanExecuteStep loads three thresholds from the settings sheet and demands low crop coverage
 * together with high plowed and cultivated percentages. SetupJobData instead takes the crop type
 * from the field's current cycle and stores it together with Seeding.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field check seed job step", fileName = "FieldCheckSeedJobStep")]
public class JDSFieldCheckSeedJob : JobStepDesignData
{
    public override string StepName 
    {
        get { return "Field check seed job"; }
    }

    public override bool NeedToCreateHandler
    {
        get { return false; }
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "jobContainerData.targetField == null");

        // Defaults used only when any of the three settings is missing; the coverage limit is a
        // low one, while plowing and cultivating use high ones.
        float growthCoverThreshold = 0.05f;
        float plowThreshold = 0.95f;
        float cultivatedThreshold = 0.95f;

        DataSettings growthCoverDataSettings = DataSheet.SettingsModel.GetById("job_growth_cover_low_threshold");        
        DataSettings plowDataSettings = DataSheet.SettingsModel.GetById("job_plow_high_threshold");
        DataSettings cultivateDataSettings = DataSheet.SettingsModel.GetById("job_cultivate_high_threshold");

        if(growthCoverDataSettings != null &&
           plowDataSettings != null &&
           cultivateDataSettings != null)
        {
            growthCoverThreshold = growthCoverDataSettings.GetFloatValue();
            plowThreshold = plowDataSettings.GetFloatValue();
            cultivatedThreshold = cultivateDataSettings.GetFloatValue();
        }
        else
        {
            Debug.LogWarning("Could not load one of the job field seed data from the data sheet.");
        }

        // Example with the defaults: coverage 0.01, plowed 0.97 and cultivated 0.96 pass all three
        // checks, while plowed 0.9 fails the second.
        if(jobContainerData.TargetField.GetTotalCropCoverage() > growthCoverThreshold)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "GetTotalCropCoverage() > growthCoverThreshold");

        if(jobContainerData.TargetField.PercentagePlowed < plowThreshold)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "PercentagePlowed < plowThreshold");

        if(jobContainerData.TargetField.PercentageCultivated < cultivatedThreshold)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "PercentageCultivated < cultivatedThreshold");

        // Only the job type is written here; the crop is chosen in SetupJobData.
        jobContainerData.selectedJobType = JobTypes.Seeding;

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        // The crop to seed comes from the field itself; a field whose cycle crop is None fails
        // setup.
        FieldCropType fieldType = jobContainerData.TargetField.GetCycleCropType();
        
        if(fieldType == FieldCropType.None)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "fieldCropType == FieldCropType.None");
        
        jobContainerData.selectedCropType = fieldType;
        jobContainerData.selectedJobType = JobTypes.Seeding;

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }
}
