/*
 * Design asset for a step that waits until the player's loan is repaid. It always allows
 * execution, needs no setup, and passes its view design data to the JHSCheckDebtPayedBack handler,
 * which does the polling.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Check debt payed back", fileName = "CheckDebtPayedBack")]
public class JDSCheckDebtPayedBack : JobStepDesignData
{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;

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
        // The handler checks the loan on every Update and finishes once the loan reaches zero.
        return new JHSCheckDebtPayedBack(jobHandler, jobData, viewDesignData);
    }

    public override string StepName => "Check debt payed back";

    public override bool NeedToCreateHandler => true;
}
