/*
 * Decides whether a field needs ground work and, if so, records Plowing or Cultivating as the job
 * type. CanExecuteStep and SetupJobData run the same test through GetJobType and differ only in
 * which failure result they return. Both require a target field and write selectedJobType on
 * success. GetJobType reads three thresholds from the settings sheet and refuses a field whose
 * crop coverage is above the coverage threshold. It picks the configured ground job only while
 * that work is still below its own threshold.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field check ground job step", fileName = "FieldCheckGroudJobStep")]
public class JDSFieldCheckGroundJob : JobStepDesignData
{
    public enum FieldGroundJobType
    {
        Plowing,
        Cultivating,
    }

    /// <summary>
    /// Chooses which of the two ground jobs this asset checks for; the other one is never selected
    /// by this asset.
    /// </summary>
    [SerializeField] FieldGroundJobType groundJobType;

    public override string StepName 
    {
        get { return "Field check ground job"; }
    }

    public override bool NeedToCreateHandler
    {
        get { return false; }
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");

        string errorMessage = null;
        JobTypes jobType = GetJobType(jobContainerData, out errorMessage);
        
        if(jobType == JobTypes.None)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, errorMessage);

        jobContainerData.selectedJobType = jobType;

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "targetField == null");

        string errorMessage = null;
        JobTypes jobType = GetJobType(jobContainerData, out errorMessage);
        
        if(jobType == JobTypes.None)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, errorMessage);

        jobContainerData.selectedJobType = jobType;

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    /// <summary>
    /// Returns JobTypes.None with a message when no job fits. Example with the defaults: coverage
    /// 0.02, PercentagePlowed 0.01 and groundJobType Plowing give Plowing, while PercentagePlowed
    /// 0.3 falls through to None.
    /// </summary>
    JobTypes GetJobType(JobContainerData jobContainerData, out string errorMessage)
    {
        float growthCoverThreshold = 0.05f;
        float plowThreshold = 0.05f;
        float cultivatedThreshold = 0.05f;

        DataSettings growthCoverDataSettings = DataSheet.SettingsModel.GetById("job_growth_cover_low_threshold");        
        DataSettings plowDataSettings = DataSheet.SettingsModel.GetById("job_plow_low_threshold");
        DataSettings cultivateDataSettings = DataSheet.SettingsModel.GetById("job_cultivate_low_threshold");

        // The three settings are taken as a set: if any one is missing, all three keep their 0.05
        // defaults and a warning is logged.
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

        // A field still carrying crops above the coverage threshold gets no ground job, whichever
        // type is configured.
        if(jobContainerData.TargetField.GetTotalCropCoverage() > growthCoverThreshold)
        {
            errorMessage = "GetTotalCropCoverage() > growthCoverThreshold";
            return JobTypes.None;
        }

        if(groundJobType == FieldGroundJobType.Plowing && jobContainerData.TargetField.PercentagePlowed < plowThreshold)
        {
            errorMessage = string.Empty;
            return JobTypes.Plowing;
        }

        if(groundJobType == FieldGroundJobType.Cultivating && jobContainerData.TargetField.PercentageCultivated < cultivatedThreshold)
        {
            errorMessage = string.Empty;
            return JobTypes.Cultivating;
        }

        errorMessage = "GetTotalCropCoverage() > growthCoverThreshold";
        return JobTypes.None;
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }
}
