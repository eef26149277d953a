/*
 * Shows a single job-step notification. After the jobs manager exists, it subscribes to step
 * create and destroy events, then requests step data so the current step arrives through the same
 * handler. Only job index 0 is displayed; other indexes are ignored.
 */
using System.Collections;
using UnityEngine;

public class HUDJobStepView : MonoBehaviour
{
    [SerializeField] private NotificationJobStepView notificationJobStepView = null;

	IEnumerator Start()
	{
		while (JobsManager.Exists == false)
			yield return null;

		JobsManager.OnNewHUDJobStepEvent += OnNewHUDJobStepEvent;
		JobsManager.OnDestroyHUDJobStepEvent += OnDestroyHUDJobStepEvent;
		JobsManager.RequestStepViewData();
	}

	void OnDestroy()
	{
		// The property returns null once the manager is gone, and unsubscribing is then skipped.
		if (JobsManager != null)
		{
			JobsManager.OnNewHUDJobStepEvent -= OnNewHUDJobStepEvent;
			JobsManager.OnDestroyHUDJobStepEvent -= OnDestroyHUDJobStepEvent;
		}
	}

	void OnNewHUDJobStepEvent(int jobIndex, JobStepViewData viewData)
	{
		// For now let's keep only one step!
		if (jobIndex != 0)
			return;
		
        // Data is set before activation so the view never appears with the previous step's
        // contents.
        notificationJobStepView.SetupStepData(viewData);
        notificationJobStepView.gameObject.SetActive (true);
    }

    void OnDestroyHUDJobStepEvent(int jobIndex)
	{
		// For now let's keep only one step!
		if (jobIndex != 0)
			return;

        notificationJobStepView.gameObject.SetActive (false);
    }

	JobsManager JobsManager { get { return JobsManager.Exists ? JobsManager.Instance : null; } }
}
