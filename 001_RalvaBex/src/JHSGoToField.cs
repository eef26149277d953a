/*
 * Runtime handler that guides the player to the job's target field. It hides the field's own map
 * marker, adds a job map marker at the same position, and finishes when the farmland manager
 * reports the player standing on that field. Both the job-end callback and the arrival path
 * restore the field marker and clean the job markers.
 */
using UnityEngine;

public class JHSGoToField : JobStepHandler
{
    public JHSGoToField(JobHandler jobHandler, JobContainerData jobData, JobStepViewDesignData designData) : base(jobHandler, jobData, true, designData)
    {
    }

    public override void StartStep()
    {
        if (jobData.TargetField == null)
        {
            jobHandler.StepFailed();
            return;
        }

        if (jobData.TargetField.mapMarker == null)
        {
            jobHandler.StepFailed();
            return;
        }

        jobData.TargetField.mapMarker.gameObject.SetActive(false);
        Vector3 mapMarkerPosition = jobData.TargetField.mapMarker.transform.position;

        // The new marker goes into jobData.mapMarkers. Both exit paths call
        // Cleaner.CleanMapMarkers afterwards.
        jobData.mapMarkers.Add(MapManager.CreateNewMapMarker(viewDesignData.descriptionMarkerType, mapMarkerPosition, true, true));
        jobHandler.Cleaner.OnJobEndsEvents += OnJobEnded;

        SetupViewData();
    }

    private void OnJobEnded()
    {
        jobData.TargetField.mapMarker.gameObject.SetActive(true);
        jobHandler.Cleaner.CleanMapMarkers();

        jobHandler.Cleaner.OnJobEndsEvents -= OnJobEnded;
    }

    public override void Update()
    {
        // Checked every Update. The field under the player is compared with the target, so
        // standing on any other field, or on none, keeps the step waiting.
        if (FarmLandManager.GetCurrentPlayerStandingOnFarmField() == jobData.TargetField)
        {
            // Unsubscribed first so the end-of-job callback does not restore and clean again for a
            // finished step.
            jobHandler.Cleaner.OnJobEndsEvents -= OnJobEnded;
            jobHandler.Cleaner.CleanMapMarkers();
            jobData.TargetField.mapMarker.gameObject.SetActive(true);
            jobHandler.StepDone();
        }
    }

    private FarmlandManager FarmLandManager => SingleSceneSingleton<FarmlandManager>.Exists ? SingleSceneSingleton<FarmlandManager>.Instance : null;
    private MapManager MapManager => SingleSceneSingleton<MapManager>.Instance;
}
