/*
 * Job step asset that needs the job to list attachments to spawn; at run time it creates a
 * JHSHitchAttachment handler and passes it the serialized view design data for its HUD panel and
 * map markers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Attachment hitch step", fileName = "AttachmentHitch")]
public class JDSHitchAttachment : JobStepDesignData{
    [SerializeField]
    private JobStepViewDesignData viewDesignData;

    public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData){
        return JobStepDesignReturnHandler.CreateCanExecute();
    }

    public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData){
        // Setup fails when no attachments are to be spawned, because the handler would have
        // nothing to hitch.
        if (jobContainerData.spawnAttachmentIdentifiers.Count == 0){
            return JobStepDesignReturnHandler.CreateFailedSetupData(this, "spawnAttachmentIdentifiers.Count == 0");
        }

        return JobStepDesignReturnHandler.CreateCanSetupData();
    }

    public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData){
        return new JHSHitchAttachment(viewDesignData, jobHandler, jobData);
    }

    public override string StepName{
        get { return "Hitch attachment"; }
    }

    public override bool NeedToCreateHandler{
        get { return true; }
    }
}
