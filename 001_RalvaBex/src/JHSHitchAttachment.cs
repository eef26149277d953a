/*
 * Hitch step handler that puts a map marker on each spawned attachment and finishes once every one
 * is connected to the player group's vehicle. StartStep checks that every requested attachment was
 * spawned and exists, then creates the markers and stores each one both in the job's shared
 * mapMarkers list and in a local list keyed by GUID. Update removes a marker from both lists and
 * from the map as soon as its attachment is hitched. It calls StepDone when a single frame finds
 * all attachments hitched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JHSHitchAttachment : JobStepHandler{
    private List<AttachmentMarker> attachmentMarkers;

    /// <summary>
    /// Passes showStepView true, so the step has HUD view data built from viewDesignData.
    /// </summary>
    public JHSHitchAttachment(JobStepViewDesignData viewDesignData, JobHandler jobHandler, JobContainerData jobData)
        : base(jobHandler, jobData, true, viewDesignData, false, false){
    }

    public override void StartStep(){
        // Created before the early returns, so the list exists even when the step fails.
        attachmentMarkers = new List<AttachmentMarker>();
        if (jobData.spawnedAttachmentGUIDs.Count != jobData.spawnAttachmentIdentifiers.Count){
            jobHandler.StepFailed();
            return;
        }

        if (jobHandler.Cleaner == null || !EquipmentManager.Exists){
            jobHandler.StepFailed();
            return;
        }

        foreach (string i in jobData.spawnedAttachmentGUIDs){
            VehicleAttachment attachment = Equipment.GetAttachmentByGuid(i);
            if (attachment == null || attachment.Rigidbody == null){
                jobHandler.StepFailed();
                return;
            }

            Vector3 attachmentPosition = attachment.Rigidbody.transform.position;
            // The marker type comes from the view design data, which defaults to
            // map_go_to_location.
            MapMarker attachmentMarker = Map.CreateNewMapMarker(viewDesignData.descriptionMarkerType, attachmentPosition, true, true);
            jobData.mapMarkers.Add(attachmentMarker);
            attachmentMarkers.Add(new AttachmentMarker(i, attachmentMarker));
        }

        SetupViewData();
    }

    public override void Update(){
        // Stays false only when every attachment is hitched in this frame; with an empty GUID list
        // the step completes on its first Update.
        bool isContinue = false;
        foreach (string attachmentGUId in jobData.spawnedAttachmentGUIDs){
            if (IsAttachmentHitchedToVehicle(attachmentGUId)){
                int index = attachmentMarkers.FindIndex((i) => {
                    return i.attachmentIdentifier == attachmentGUId;
                });

                if (index >= 0){
                    AttachmentMarker attach = attachmentMarkers[index];
                    jobData.mapMarkers.Remove(attach.mapMarker);
                    Map.RemoveMarker(attach.mapMarker);
                    // A removed marker is not created again if the attachment is later unhitched.
                    // Remove matches the struct by its field values.
                    attachmentMarkers.Remove(attach);
                }
            }
            else{
                isContinue = true;
            }
        }

        if (!isContinue){
            jobHandler.Cleaner.CleanMapMarkers();
            jobHandler.StepDone();
        }
    }

    private bool IsAttachmentHitchedToVehicle(string attachmentGUID){
        VehicleAttachment attachment = Equipment.GetAttachmentByGuid(attachmentGUID);

        if (attachment == null){
            return false;
        }


        if (PlayerGroup == null){
            return false;
        }

        if (PlayerGroup.vehicle == null){
            return false;
        }

        if (!PlayerGroup.vehicle.GetConnectedAttachments().Exists(i => i.GetGUID().Equals(attachmentGUID))){
            return false;
        }

        return true;
    }

    private PlayerGroup PlayerGroup{
        get { return PlayerGroupManager.PlayerGroup; }
    }

    private MapManager Map{
        get { return MapManager.Instance; }
    }

    private EquipmentManager Equipment{
        get { return EquipmentManager.Instance; }
    }
}

public struct AttachmentMarker{
    public string attachmentIdentifier;
    public MapMarker mapMarker;

    public AttachmentMarker(string attachmentIdentifier, MapMarker mapMarker){
        this.attachmentIdentifier = attachmentIdentifier;
        this.mapMarker = mapMarker;
    }
}
