/*
 * Fills the job log screen from the jobs manager each time it is about to appear. It shows the
 * current career step, or the finished-career keys when no step data exists. For an active job it
 * also shows title, location, reward, owner, reputation, time and equipment icons; otherwise it
 * hides the job panel. Cancelling, by the button's click or by the submit input while the button
 * is visible, cancels the job and hides the same panel.
 */
using FENRIREX;
using TSInput;
using Rewired;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JobLogViewController : BaseIngameOptionsViewController
{
    private Player PlayerInput
    {
        get
        {
            return TSInputManager.Instance.GetPrimaryPlayer();
        }
    }

    private JobsManager jobsManager
    {
        get
        {
            return SingleSceneSingleton<JobsManager>.Instance;
        }
    }

    /// <summary>
    /// Localization keys shown when the jobs manager returns no current career step.
    /// </summary>
    public const string careerFinishedTitle = "career_finished_title";
    public const string careerFinishedDescription = "career_finished_description";

    [SerializeField]
    private TextMeshProUGUI careerJobTitle = null;
    [SerializeField]
    private TextMeshProUGUI careerJobDescription = null;
    [SerializeField]
    private JobEquipmentUsingManager equipmentManager = null;
    [SerializeField]
    private TextMeshProUGUI jobTitle = null;
    [SerializeField]
    private TextMeshProUGUI jobLocation = null;
    [SerializeField]
    private TextMeshProUGUI jobDescription = null;
    [SerializeField]
    private TextMeshProUGUI jobTimer = null;
    [SerializeField]
    private TextMeshProUGUI jobMoneyReward = null;
    [SerializeField]
    private TextMeshProUGUI jobBonusMoneyReward = null;
    [SerializeField]
    private TextMeshProUGUI jobGiverName = null;
    [SerializeField]
    private Image jobGiverReputation = null;
    [SerializeField]
    private Image jobGiverImage = null;
    [SerializeField]
    private GameObject jobContainer = null;

    [SerializeField]
    private Button cancelButton = null;

    public override void ViewWillAppear(bool animated)
    {
        // With no jobs manager, all texts keep their previous values and only the base appear
        // logic runs.
        if (jobsManager != null)
        {
            var stepData = jobsManager.GetCurrentCareerStepViewData();
            if (stepData != null)
            {
                GUIUtil.SetTextLocalization(careerJobTitle, stepData.titleCareerKey);
                GUIUtil.SetTextLocalization(careerJobDescription, stepData.stepDescription);
            }
            else
            {
                GUIUtil.SetTextLocalization(careerJobTitle, careerFinishedTitle);
                GUIUtil.SetTextLocalization(careerJobDescription, careerFinishedDescription);
            }

            if (jobsManager.IsCurrentJobActive)
            {
                var jobData = jobsManager.GetJobInformation();
                GUIUtil.SetTextLocalization(jobTitle, jobData.jobDesignData.titleKey);
                GUIUtil.SetTextLocalization(jobLocation, jobData.jobDesignData.subTitleKey);
                GUIUtil.SetTextLocalization(jobDescription, jobData.jobDesignData.descriptionKey);
                GUIUtil.SetTextLocalization(jobGiverName, jobData.ownerName);
                jobBonusMoneyReward.SetText(jobData.bonusRewardMoney.ToString());
                jobMoneyReward.SetText(jobData.rewardMoney.ToString());
                Sprite owner = IconResources.LoadIconSprite(IconFolderTypes.Owners, IconSizeTypes.X256, jobData.ownerIconFileName);
                jobGiverImage.sprite = owner;
                // Image.fillAmount covers 0 to 1, so reputation is shown as a fraction of the full
                // bar.
                jobGiverReputation.fillAmount = jobData.currentReputation;

                // Formats the completion time as hours, minutes and seconds. Example: 3725 seconds
                // becomes "01:02:05". Whole days are not part of TimeSpan.Hours.
                TimeSpan time = TimeSpan.FromSeconds(jobData.jobCompletionTime);
                string timeString = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);

                jobTimer.SetText(timeString);
                jobContainer.SetActive(true);

                // The button only appears for jobs that allow cancelling, which also gates the
                // submit shortcut in Update.
                cancelButton.gameObject.SetActive(jobData.canBeCanceled);

                EventList<Sprite> usedEquipment = new EventList<Sprite>();
                foreach (var value in jobData.equipmentUsed)
                {
                    // Each equipment name is looked up as a vehicle icon first, then as an
                    // attachment icon if no vehicle icon is found.
                    Sprite s = IconResources.LoadIconSprite(IconFolderTypes.Vehicles, IconSizeTypes.X128, value);
                    if (s == null)
                    {
                        s = IconResources.LoadIconSprite(IconFolderTypes.Attachments, IconSizeTypes.X128, value);
                    }
                    usedEquipment.Add(s);
                }
                equipmentManager.SetData(usedEquipment);
            }
            else
            {
                jobContainer.SetActive(false);
                cancelButton.gameObject.SetActive(false);
            }
        }

        // Base logic runs after the texts and containers are filled.
        base.ViewWillAppear(animated);
    }

    private void Update()
    {
        if (PlayerInput == null)
        {
            return;
        }
        // Submit cancels the job only while the cancel button is shown.
        if (PlayerInput.GetButtonDown(InputAction.UISubmit) && cancelButton.gameObject.activeInHierarchy)
        {
            OnCancelJobButtonPressed();
        }
    }

    private void Start()
    {
        // Mouse or touch clicks reach the same handler as the submit input in Update.
        cancelButton.onClick.AddListener(() =>
        {
            OnCancelJobButtonPressed();
        });
    }

    private void OnCancelJobButtonPressed()
    {
        // Does nothing without a jobs manager, leaving the panel visible.
        if (jobsManager != null)
        {
            jobsManager.CancelCurrentJob();

            //Clear job information since it's canceled
            jobContainer.SetActive(false);
            cancelButton.gameObject.SetActive(false);
        }
    }
}
