using UnityEngine;

/// <summary>
/// Marks the job's spawned vehicle on the map and finishes once the player sits in it.
/// </summary>
public class JHSVehicleGetInTo : JobStepHandler
{
    public JHSVehicleGetInTo(JobStepViewDesignData viewDesignData, JobHandler jobHandler, JobContainerData jobData)
        : base(jobHandler, jobData, true, viewDesignData)
    {
    }

    public override void StartStep()
    {
        PlayerVehicle vehicle = Equipment.GetVehicleByGuid(jobData.spawnedVehicleGUID);
        if (vehicle == null)
        {
            jobHandler.StepFailed();
            return;
        }

        // The marker is in jobData.mapMarkers, so the cleaner removes it if the job ends first.
        jobData.mapMarkers.Add(MapManager.CreateNewMapMarker(viewDesignData.descriptionMarkerType, vehicle.transform.position, true, true));

        SetupViewData();
    }

    public override void Update()
    {
        if (PlayerGroup != null && PlayerGroup.vehicle != null && PlayerGroup.vehicle == Equipment.GetVehicleByGuid(jobData.spawnedVehicleGUID))
        {
            jobHandler.Cleaner.CleanMapMarkers();
            jobHandler.StepDone();
        }
    }

    private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
    private EquipmentManager Equipment => SingleSceneSingleton<EquipmentManager>.Instance;
    private MapManager MapManager => SingleSceneSingleton<MapManager>.Instance;
}
