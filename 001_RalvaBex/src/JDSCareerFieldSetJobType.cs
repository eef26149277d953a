/*
 * Defines a job-step asset that sets the job type directly instead of deriving it from a field.
 * CanExecuteStep rejects a step left at JobTypes.None and otherwise writes setJobFieldType into
 * the shared JobContainerData, where later steps read it. SetupJobData adds nothing, and the
 * runtime work is done by the JHSCareerFieldSetJobType handler built from the serialized fields.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Field set career type step", fileName = "FieldSetCareerTypeStep")]
public class JDSCareerFieldSetJobType : JobStepDesignData
{
    [SerializeField] JobTypes setJobFieldType = JobTypes.None;
    [SerializeField] FieldCropType cropType = FieldCropType.None;
    [SerializeField] int fieldIndex;

    public override string StepName 
    {
        get { return "Field set job type"; }
    }

    public override bool NeedToCreateHandler
    {
        get { return true;}
    }

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        if(setJobFieldType == JobTypes.None)
            return JobStepDesignReturnHandler.CreateCanNotExecute(this, "setJobFieldType == JobTypes.None");

        // The check has a side effect: it writes the job type as soon as it passes.
        jobContainerData.selectedJobType = setJobFieldType;

        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSCareerFieldSetJobType(jobHandler, jobData, 
                                            null, 
                                            setJobFieldType, 
                                            cropType,
                                            fieldIndex);
    }
}
