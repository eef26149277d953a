/*
 * Displays a job warning with title, description and countdown. Once the jobs manager exists, it
 * subscribes to show and hide events and shows any warning already pending. While a warning is
 * held, Update rewrites the timer every frame from warningTime. Hiding clears the warning, resets
 * the GUI manager's job-warning flag and unsuppresses its interactable message.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class HUDJobWarningView : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI textTitle = null;
	[SerializeField] private TextMeshProUGUI textTimer = null;
	[SerializeField] private TextMeshProUGUI textDescription = null;
	[SerializeField] private GameObject messageContainer = null;

	private JobWarningData viewData;

	IEnumerator Start()
	{
		while (JobsManager.Exists == false)
			yield return null;

		JobsManager.OnShowJobWarningEvent += ShowJobWarning;
		JobsManager.OnHideJobWarningEvent += HideJobWarning;
		// A non-null result means a warning is already active, so it is shown immediately rather
		// than waiting for an event.
		viewData = JobsManager.RequestJobWarningData();

		if (viewData != null)
			ShowJobWarning(viewData);
	}

	void OnDestroy()
	{
		if (JobsManager != null)
		{
			JobsManager.OnShowJobWarningEvent -= ShowJobWarning;
			JobsManager.OnHideJobWarningEvent -= HideJobWarning;
		}
	}

	void ShowJobWarning(JobWarningData viewData)
	{
		// Storing the data makes Update start refreshing the timer.
		this.viewData = viewData;
		SetOtherTexts();
		SetTextTime();
		messageContainer.SetActive (true);

		if(InGameGUIManager.Exists)
        {
			InGameGUIManager.isShowingJobWarning = true;
        }
	}

	void HideJobWarning()
	{
		messageContainer.SetActive(false);
		viewData = null;

		if (InGameGUIManager.Exists)
		{
			InGameGUIManager.isShowingJobWarning = false;
			InGameGUIManager.UnSupressInteractableMessage();
		}
	}

	void Update()
	{
		if (viewData == null)
			return;

		SetTextTime();
	}

	void SetTextTime()
	{
		if (viewData == null)
		{
			// With no warning, the timer reads as zero seconds.
			GUIUtil.SetText(textTimer, TimeUtil.GetStringTimeFormSeconds(0));
		}
		else
		{
			// The cast drops fractional seconds, so 9.7 displays as 9.
			GUIUtil.SetText(textTimer, TimeUtil.GetStringTimeFormSeconds((int)viewData.warningTime));
		}
	}

	void SetOtherTexts()
	{
		GUIUtil.SetTextLocalization(textTitle, viewData.titleKey);
		GUIUtil.SetTextLocalization(textDescription, viewData.descriptionKey);
	}

	JobsManager JobsManager { get { return JobsManager.Exists ? JobsManager.Instance : null; } }
	InGameGUIManager InGameGUIManager { get { return InGameGUIManager.Instance; } }
}
