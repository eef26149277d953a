/*
 * Checks whether a field's current crop is ready for a harvester-type job and records the crop and
 * the chosen job type. CanExecuteStep requires a target field, a crop type other than None, the
 * Harvestable growth stage and a crop listed in supportedCropTypes. It then stores
 * selectedCropType and maps the configured enum onto JobTypes. SetupJobData repeats the field and
 * crop checks and the same mapping.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field check harverster job", fileName = "FieldCheckHarversterJob")]
public class JDSFieldCheckHarvesterJob : JobStepDesignData
{
    public enum FieldHarversterJobType
    {
        Harvesting,
        Mowing,
        Chopping,
    }

    /// <summary>
    /// Selects which JobTypes value the step writes; each enum member maps to the JobTypes member
    /// of the same name.
    /// </summary>
    [SerializeField]
    FieldHarversterJobType fieldStatsJobType;
    
    /// <summary>
    /// Crop types this asset accepts; an empty list rejects every crop.
    /// </summary>
    [SerializeField]
    List<FieldCropType> supportedCropTypes = new List<FieldCropType>();

    public override string StepName 
    {
        get { return "Field check harverster job"; }
    }

    public override bool NeedToCreateHandler
    {
        get { return false; }
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");

        // The crop of the field's current cycle decides both the supported-type test and the
        // stored crop.
        FieldCropType fieldType = jobContainerData.TargetField.GetCycleCropType();

        if(fieldType == FieldCropType.None)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "fieldCropType == FieldCropType.None");

        FieldCropGrowthStage fieldCropGrowthStage = jobContainerData.TargetField.GetCycleCropGrowthStage();

        if(fieldCropGrowthStage != FieldCropGrowthStage.Harvestable)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "fieldCropGrowthStage != FieldCropGrowthStage.Harvestable");

        if(!supportedCropTypes.Contains(fieldType))
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, $"Does not support {fieldType} type for harvesting");

        // The crop is stored so that later steps, such as the progress step that measures coverage
        // of selectedCropType, work on the same crop.
        jobContainerData.selectedCropType = fieldType;
            
        switch(fieldStatsJobType)
        {
            case FieldHarversterJobType.Harvesting:
                jobContainerData.selectedJobType = JobTypes.Harvesting;
                break;

            case FieldHarversterJobType.Chopping:
                jobContainerData.selectedJobType = JobTypes.Chopping;
                break;
                
            case FieldHarversterJobType.Mowing:
                jobContainerData.selectedJobType = JobTypes.Mowing;
                break;
        }
        
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    /// <summary>
    /// Unlike CanExecuteStep, this does not check the growth stage and does not write
    /// selectedCropType, so whatever crop is already stored there stays unchanged.
    /// </summary>
    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "targetField == null");

        FieldCropType fieldType = jobContainerData.TargetField.GetCycleCropType();

        if(fieldType == FieldCropType.None)
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "fieldCropType == FieldCropType.None");

        if(!supportedCropTypes.Contains(fieldType))
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, $"Does not support {fieldType} type for harvesting");

        switch(fieldStatsJobType)
        {
            case FieldHarversterJobType.Harvesting:
                jobContainerData.selectedJobType = JobTypes.Harvesting;
                break;
            
            case FieldHarversterJobType.Chopping:
                jobContainerData.selectedJobType = JobTypes.Chopping;
                break;
            
            case FieldHarversterJobType.Mowing:
                jobContainerData.selectedJobType = JobTypes.Mowing;
                break;
        }

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }
}
