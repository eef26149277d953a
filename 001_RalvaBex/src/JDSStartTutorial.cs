/*
 * Design asset for a step that starts the tutorial job and marks it as the current career job. It
 * has no checks or setup and passes its identifier to JHSStartTutorial.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Career start tutorial", fileName = "CareerStartTutorial")]
public class JDSStartTutorial : JobStepDesignData
{
    [SerializeField]
    private string tutorialJobIdentifier;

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
        return new JHSStartTutorial(tutorialJobIdentifier, jobHandler, jobData);
    }

    public override string StepName => "Career start tutorial";
    public override bool NeedToCreateHandler => true;
}
