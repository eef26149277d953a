/*
 * Job step asset with no serialized settings that creates a JHSKeepAttachmentHitchedStop handler,
 * named as the stop of the keep-hitched step. Like that step, setup fails when the job spawns no
 * attachments, and execution is always allowed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Keep attachment hitched stop step", fileName = "KeepAttachmentHitchedStop")]

public class JDSKeepAttachmentHitchedStop : JobStepDesignData{
    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData){
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData){
        if (jobContainerData.spawnAttachmentIdentifiers.Count == 0){
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "spawnAttachmentIdentifiers.Count == 0");
        }

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData){
        // The handler gets only the job handler and the job data, since this asset has no fields.
        return new JHSKeepAttachmentHitchedStop(jobHandler, jobData);
    }

    public override string StepName{
        get { return "BG Keep attachment hitched stop"; }
    }

    public override bool NeedToCreateHandler{
        get { return true; }
    }
}
