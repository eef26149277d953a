/*
 * Displays the current job step: its title, a countdown, a description with a map icon and input
 * legend buttons, and a progress bar. SetupStepData stores the data and shows or hides each
 * section. Update re-reads the same data object every frame, so changes to it appear without
 * another setup call, and raises or clears a time-running-out alert. Platform and localization
 * events are subscribed in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class NotificationJobStepView : MonoBehaviour
{
    [SerializeField]
    private GameObject objectTime;
    [SerializeField]
    private GameObject objectStepDescription;
    [SerializeField]
    private GameObject objectProgressBar;

    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textTime;
    [SerializeField]
    private TextMeshProUGUI textStepDescription;

    [SerializeField]
    private Image imageStepIcon;
    [SerializeField]
    private Image imageProgressBar;

    /// <summary>
    /// Action keys whose legend buttons are hidden while the icon platform is Keyboard.
    /// </summary>
    [SerializeField]
    private List<string> hideWhenKeyboard;
    [Space]
    [SerializeField]
    private LegendButton prefabLegendButton;
    [SerializeField]
    private Transform legendButtonContainer;

    /// <summary>
    /// Buttons created and owned by this view, destroyed and rebuilt on each description setup.
    /// </summary>
    private List<LegendButton> legendButtonInstances = new List<LegendButton>();

    private JobStepViewData currentStepData;
    /// <summary>
    /// Stops the alert from being shown again every frame while the time equals the threshold.
    /// </summary>
    private bool isShowingAlert;

    /// <summary>
    /// Time value, in the same units as the step's time, at which the alert appears; it is compared
    /// by exact equality.
    /// </summary>
    [SerializeField]
    private int displayTimeRunningOut = 300;
    /// <summary>
    /// The alert is hidden when the time equals the threshold minus this value. With the defaults,
    /// it shows at 300 and hides at 297.
    /// </summary>
    [SerializeField]
    private int secondsToDisplayTimeRunningOut = 3;

    public void SetupStepData(JobStepViewData stepData)
    {
        this.currentStepData = stepData;

        GUIUtil.SetTextLocalization(this.textTitle, stepData.titleKey);

        this.SetupTime();
        this.SetupStepDescription();
        this.SetupProgressBar();
    }

    private void Update()
    {
        // Nothing is refreshed until SetupStepData has supplied data.
        if (currentStepData == null)
        {
            return;
        }

        if (currentStepData.showTime)
        {
            if ((this.currentStepData.time == this.displayTimeRunningOut) && !isShowingAlert)
            {
                InGameGUIManager.Instance.ShowAlertMessage("job_warning_time_runningout", string.Empty);
                isShowingAlert = true;
            }
            else if((this.currentStepData.time == this.displayTimeRunningOut - this.secondsToDisplayTimeRunningOut))
            {
                InGameGUIManager.Instance.HideAlertMessage("job_warning_time_runningout");
                isShowingAlert = false;
            }

            GUIUtil.SetText(this.textTime, TimeUtil.GetStringTimeFormSeconds(currentStepData.time));
        }

        // Only a live description is rewritten each frame; a localized one is set up once.
        if (currentStepData.updateStepDescription)
        {
            GUIUtil.SetText(this.textStepDescription, currentStepData.stepDescription);
        }

        if (currentStepData.showProgressBar)
        {
            GUIUtil.SetImageFillAmount(imageProgressBar, currentStepData.progress);
        }
    }

    private void Start()
    {
        // The buttons' display follows the current icon platform; it is applied once here and
        // again on each platform change.
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += UpdateLegendButtonShowType;

        TSLocalization.OnLocalizationUpdated += OnLocalizationChanged;

        UpdateLegendButtonShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
    }

    private void OnDestroy()
    {
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= UpdateLegendButtonShowType;

        TSLocalization.OnLocalizationUpdated -= OnLocalizationChanged;
    }

    /// <summary>
    /// Re-localizes the title and rebuilds the description section, which also rebuilds the legend
    /// buttons.
    /// </summary>
    private void OnLocalizationChanged()
    {
        GUIUtil.SetTextLocalization(this.textTitle, this.currentStepData.titleKey);
        this.SetupStepDescription();
    }

    private void SetupTime()
    {
        if (!currentStepData.showTime)
        {
            objectTime.SetActive(false);
            return;
        }

        objectTime.SetActive(true);
        GUIUtil.SetText(this.textTime, TimeUtil.GetStringTimeFormSeconds(currentStepData.time));
    }

    private void SetupStepDescription()
    {
        if (!currentStepData.showStepDescription)
        {
            objectStepDescription.SetActive(false);
            return;
        }

        objectStepDescription.SetActive(true);

        // Without a MapManager, the icon has no sprite and is tinted white.
        Sprite icon = null;
        Color iconColor = Color.white;
        if (SingleSceneSingleton<MapManager>.Exists)
        {
            MapManager.IconDefinition stepInfoIcon = SingleSceneSingleton<MapManager>.Instance.GetIconForMarkerType(this.currentStepData.descriptionMarkerType);
            icon = stepInfoIcon.icon;
            iconColor = stepInfoIcon.color;
        }
        GUIUtil.SetImageSprite(this.imageStepIcon, icon);
        GUIUtil.SetImageColor(this.imageStepIcon, iconColor);
        // When updateStepDescription is set, stepDescription is literal text; otherwise it is a
        // localization key.
        if (this.currentStepData.updateStepDescription)
        {
            GUIUtil.SetText(this.textStepDescription, this.currentStepData.stepDescription);
        }
        else
        {
            GUIUtil.SetTextLocalization(this.textStepDescription, this.currentStepData.stepDescription);
        }

        this.UpdateTutorialLegendButtons();
    }

    private void UpdateTutorialLegendButtons()
    {
        // The previous buttons are destroyed before new ones are created, so a rebuild never
        // leaves duplicates.
        for (int i = 0; i < this.legendButtonInstances.Count; i++)
        {
            Destroy(this.legendButtonInstances[i].gameObject);
        }

        this.legendButtonInstances.Clear();

        for (int i = 0; i < this.currentStepData.actions.Length; i++)
        {
            string action = this.currentStepData.actions[i];

            // Empty action strings are skipped. Each other action gets a button whose icon comes
            // from RFSInput.ActiontoIconTable.
            if (action != string.Empty)
            {
                LegendButton instance = Instantiate(this.prefabLegendButton, this.legendButtonContainer);
                var settings = new ButtonLegendSettings(0, RFSInput.ActiontoIconTable[action],
                    true, true, true, false);
                instance.Set(action, settings, null, false);
                this.legendButtonInstances.Add(instance);
            }
        }

        // New buttons take on the current platform's visibility straight away.
        this.UpdateLegendButtonShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);

        // The container is hidden when no action produced a button.
        GUIUtil.SetActive(this.legendButtonContainer.gameObject, this.legendButtonInstances.Count > 0);
    }

    private void UpdateLegendButtonShowType(FENRIREXIconPlatformTypes platform)
    {
        // On Keyboard, buttons listed in hideWhenKeyboard are deactivated. Every other button is
        // updated for the platform and activated.
        var showKeyboard = (platform == FENRIREXIconPlatformTypes.Keyboard);

        for (int i = 0; i < this.legendButtonInstances.Count; i++)
        {
            var instance = legendButtonInstances[i];
            if (showKeyboard && this.hideWhenKeyboard.Contains(legendButtonInstances[i].ActionKey))
            {
                instance.gameObject.SetActive(false);
                continue;
            }

            legendButtonInstances[i].UpdateShow(showKeyboard);
            instance.gameObject.SetActive(true);
        }
    }

    private void SetupProgressBar()
    {
        if (!currentStepData.showProgressBar)
        {
            objectProgressBar.SetActive(false);
            return;
        }

        objectProgressBar.SetActive(true);
        GUIUtil.SetImageFillAmount(imageProgressBar, currentStepData.progress);
    }
}
