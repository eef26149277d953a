/*
 * Background step handler that fails the job when spawned attachments stay unhitched from the
 * spawned vehicle for too long. StartStep checks the spawn counts and then calls
 * BackgroundStepAndStartNext; the constructor marks the handler as a background step. On each
 * Update while the player drives the spawned vehicle, a detached attachment raises a warning with
 * a countdown. Rehitching all attachments hides the warning and resets the timer, and
 * failTimeSeconds of accumulated detached time fails the step.
 */
using System;
using UnityEngine;

public class JHSKeepAttachmentHitched : JobStepHandler{
    private float currentTotalOutTime;
    private JobWarningData warningViewData;
    private bool isShowingWarning;
    private float failTimeSeconds = 15;

    public JHSKeepAttachmentHitched(float failTimeSeconds, string warningTitleKey, string warningDescriptionKey, JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData, false, null, true){
        this.failTimeSeconds = failTimeSeconds;

        warningViewData = new JobWarningData(){
            titleKey = warningTitleKey,
            descriptionKey = warningDescriptionKey,
        };
    }

    public override void StartStep(){
        if (jobData.spawnedAttachmentGUIDs.Count != jobData.spawnAttachmentIdentifiers.Count){
            jobHandler.StepFailed();
            return;
        }

        jobHandler.BackgroundStepAndStartNext();
    }

    public override void Update(){
        // Driving any other vehicle, or none, skips the check and clears the accumulated time, but
        // a warning already shown stays in place.
        if (PlayerGroup.vehicle != Equipment.GetVehicleByGuid(jobData.spawnedVehicleGUID)){
            ResetFailTime();
            return;
        }

        bool isContinue = true;
        foreach (string i in jobData.spawnedAttachmentGUIDs){
            if (!IsAttachmentHitchedToVehicle(i, jobData.spawnedVehicleGUID)){
                isContinue = false;
                break;
            }
        }

        // Time is added only on frames that begin with the warning already showing, so the frame
        // that raises the warning adds none.
        if (isShowingWarning){
            UpdateAttachmentDetachedTimeHandler();
        }

        if (isContinue && isShowingWarning){
            HideFailMessage();
            ResetFailTime();

            isShowingWarning = false;
        }
        else if (!isContinue && !isShowingWarning){
            isShowingWarning = true;

            ShowFailMessage();
        }
    }

    private bool IsAttachmentHitchedToVehicle(string attachmentGUID, string vehicleGUID){
        VehicleAttachment attachment = Equipment.GetAttachmentByGuid(attachmentGUID);
        PlayerVehicle vehicle = Equipment.GetVehicleByGuid(vehicleGUID);

        // A missing attachment or vehicle counts as unhitched.
        if (attachment == null || vehicle == null){
            return false;
        }

        if (PlayerGroup == null){
            return false;
        }

        if (!vehicle.GetConnectedAttachments().Exists(i => i.GetGUID().Equals(attachmentGUID))){
            return false;
        }

        return true;
    }


    private void UpdateAttachmentDetachedTimeHandler(){
        currentTotalOutTime += Time.deltaTime;

        // warningTime is the number of seconds left shown in the warning; for example, 15 minus
        // 4.2 detached seconds gives 10.8.
        warningViewData.warningTime = failTimeSeconds - currentTotalOutTime;

        if (currentTotalOutTime >= failTimeSeconds){
            jobHandler.StepFailed();
            HideFailMessage();
        }
    }

    private void ResetFailTime(){
        currentTotalOutTime = 0;
    }

    private void ShowFailMessage(){
        jobHandler.ShowJobWarningView(warningViewData);
    }

    private void HideFailMessage(){
        jobHandler.HideJobWarningView();
    }

    private PlayerGroup PlayerGroup{
        get { return PlayerGroupManager.PlayerGroup; }
    }

    private EquipmentManager Equipment{
        get { return EquipmentManager.Instance; }
    }
}
