/*
 * Undoes what a job spawned. It destroys the job's vehicle and attachments through
 * EquipmentManager, removes its map markers, and then raises OnJobEndsEvents. Each clean method is
 * also public so it can be called on its own, and each returns without change when its manager
 * does not exist.
 */
using System;
using UnityEngine;

public class JobHandlerCleaner{
    private JobContainerData jobData;


    public JobHandlerCleaner(JobContainerData currentData){
        jobData = currentData;
    }

    #region === Events === 

    public event Action OnJobEndsEvents;

    #endregion



    #region ---- Public functions ----

    public void CleanAll(){
        CleanVehicle();
        CleanAttachments();
        CleanMapMarkers();

        CallOnJobEndsEvents();
    }


    #endregion


    #region ---- Private Functions ----

    private void CallOnJobEndsEvents(){
        if (OnJobEndsEvents != null){
            OnJobEndsEvents();
        }
    }

    public void CleanVehicle(){
        if (!EquipmentManager.Exists){
            return;
        }

        if (!string.IsNullOrEmpty(jobData.spawnedVehicleGUID)){
            PlayerVehicle vehicle = Equipment.GetVehicleByGuid(jobData.spawnedVehicleGUID);
            if (vehicle != null){
                Equipment.DestroyEquipment(vehicle);
            }
            // The GUID is cleared even when no vehicle is found, so a later call does nothing.
            jobData.spawnedVehicleGUID = null;
        }
    }


    // clean Attachments that are spawned in the beginning
    public void CleanAttachments(){
        if (!EquipmentManager.Exists){
            return;
        }

        if (jobData.spawnedAttachmentGUIDs == null){
            return;
        }

        for (int i = 0; i < jobData.spawnedAttachmentGUIDs.Count; i++){
            string attachmentGuid = jobData.spawnedAttachmentGUIDs[i];
            // Entries are set to null in place rather than removed, so the list keeps its count
            // and later cleans skip every entry.
            jobData.spawnedAttachmentGUIDs[i] = null;

            if (!string.IsNullOrEmpty(attachmentGuid)){
                VehicleAttachment attachment = Equipment.GetAttachmentByGuid(attachmentGuid);
                if (attachment != null){
                    Equipment.DestroyEquipment(attachment);
                }
            }
        }
    }

    public void CleanMapMarkers(){
        if (!MapManager.Exists){
            return;
        }

        // Each marker leaves the list before the map removes it, and the loop always takes the
        // first entry until the list is empty.
        while (jobData.mapMarkers.Count != 0){
            MapMarker i = jobData.mapMarkers[0];
            jobData.mapMarkers.RemoveAt(0);
            Map.RemoveMarker(i);
        }
    }

    #endregion

    #region Properties

    private EquipmentManager Equipment{
        get { return EquipmentManager.Instance; }
    }

    private MapManager Map{
        get { return MapManager.Instance; }
    }

    #endregion
}
