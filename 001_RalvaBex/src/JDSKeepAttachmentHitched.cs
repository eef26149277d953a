/*
 * Job step asset for a step that checks that spawned attachments stay hitched to the spawned
 * vehicle. It passes the warning text keys and the allowed detached time to a
 * JHSKeepAttachmentHitched handler, and setup rejects jobs with no attachments to spawn.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/keep Attachment hitched", fileName = "KeepAttachmentHitched")]
public class JDSKeepAttachmentHitched : JobStepDesignData{

    [SerializeField]
    private string warningTitleKey;

    [SerializeField]
    private string warningDescriptionKey;

    /// <summary>
    /// Seconds the attachments may stay unhitched, with the warning shown, before the handler fails
    /// the step; the warning view counts down from this value.
    /// </summary>
    [SerializeField]
    private float failTimeSeconds = 15f;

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
        return new JHSKeepAttachmentHitched(failTimeSeconds, warningTitleKey, warningDescriptionKey, jobHandler, jobData);
    }

    public override string StepName{
        get { return "Keep attachment hitched."; }
    }

    public override bool NeedToCreateHandler{
        get { return true; }
    }
}
