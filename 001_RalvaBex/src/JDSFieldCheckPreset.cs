/*
 * Restricts a job to one specific field: the step passes only when the job's target field carries
 * the identifier configured on this asset. It needs no handler and its setup always succeeds, so
 * it acts only as a filter during the can-execute check.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field check preset step", fileName = "FieldCheckPresetStep")]
public class JDSFieldCheckPreset : JobStepDesignData
{
    [SerializeField] 
    string presetFieldIdentifier = string.Empty;

    public override string StepName 
    {
        get { return "Field check preset"; }
    }

    public override bool NeedToCreateHandler
    {
        get { return false; }
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(jobContainerData.TargetField == null)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "jobContainerData.targetField");

        // Plain string equality, so the match is exact and case-sensitive.
        if(jobContainerData.TargetField.fieldIdentifier != presetFieldIdentifier)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "fieldIdentifier != presetFieldIdentifier");

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return null;
    }
}
