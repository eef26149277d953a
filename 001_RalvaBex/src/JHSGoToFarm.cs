/*
 * Runtime handler that guides the player to the job's farm. StartStep validates the farm group,
 * hides the farm's own marker and adds a job map marker at its position. Update then finishes the
 * step once the player's position falls inside the farm collider's bounds. Both the arrival path
 * and the job-end callback show the original marker again and clean the job markers.
 */
using UnityEngine;

public class JHSGoToFarm : JobStepHandler
{
    public JHSGoToFarm(JobHandler jobHandler, JobContainerData jobData, JobStepViewDesignData designData) : base(jobHandler, jobData, true, designData)
    {
    }

    public override void StartStep()
    {
        // These are the same three checks as JDSGoToFarm, but here they fail the step instead of
        // reporting a reason.
        if (jobData.FarmGroup == null)
        {
            jobHandler.StepFailed();
            return;
        }

        if (jobData.FarmGroup.farmColliderArea == null)
        {
            jobHandler.StepFailed();
            return;
        }

        if (jobData.FarmGroup.farmMarker == null)
        {
            jobHandler.StepFailed();
            return;
        }

        jobData.FarmGroup.farmMarker.gameObject.SetActive(false);
        Vector3 mapMarkerPosition = jobData.FarmGroup.farmMarker.transform.position;

        jobData.mapMarkers.Add(MapManager.CreateNewMapMarker(viewDesignData.descriptionMarkerType, mapMarkerPosition, true, true));
        // Registered so that the hidden farm marker is shown again if the job ends before the
        // player arrives.
        jobHandler.Cleaner.OnJobEndsEvents += OnJobEnded;

        SetupViewData();
    }

    private void OnJobEnded()
    {
        jobData.FarmGroup.farmMarker.gameObject.SetActive(true);
        jobHandler.Cleaner.OnJobEndsEvents -= OnJobEnded;

        jobHandler.Cleaner.CleanMapMarkers();
    }

    public override void Update()
    {
        // Collider bounds are the world-space axis-aligned box around the collider, so points
        // inside the box but outside an irregular shape still count as arrival.
        if (jobData.FarmGroup.farmColliderArea.bounds.Contains(PlayerGroup.playerMovement.transform.position))
        {
            jobData.FarmGroup.farmMarker.gameObject.SetActive(true);
            // Unsubscribing before StepDone stops OnJobEnded from later reactivating the marker
            // and cleaning a second time.
            jobHandler.Cleaner.OnJobEndsEvents -= OnJobEnded;
            jobHandler.Cleaner.CleanMapMarkers();
            jobHandler.StepDone();
        }

        base.Update();
    }

    private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
    private MapManager MapManager => SingleSceneSingleton<MapManager>.Instance;
}
