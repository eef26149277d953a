/*
 * Design asset for a step that records which career job is current. It carries the identifier to
 * JHSSetCurrentCareerJob and has no preconditions or setup.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Career Job Current Set", fileName = "SetCurrentCareerJob")]
public class JDSSetCurrentCareerJob : JobStepDesignData
{
    [SerializeField]
    private string jobIdentifier;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
    {
        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
    {
        return new JHSSetCurrentCareerJob(jobIdentifier, jobHandler, jobData);
    }

    public override string StepName => "Set Current Career Job.";
    public override bool NeedToCreateHandler => true;
}
