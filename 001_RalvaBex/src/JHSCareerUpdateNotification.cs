/*
 * Runtime handler that shows the career panel with its title and description keys. It keeps the
 * job on this step until the panel's OK callback calls StepDone.
 */
using System;
public class JHSCareerUpdateNotification : JobStepHandler
{
    private string titleKey;
    private string descriptionKey;

    public JHSCareerUpdateNotification(JobHandler jobHandler, JobContainerData jobData, string titleKey, string descriptionKey) : base(jobHandler, jobData)
    {
        this.titleKey = titleKey;
        this.descriptionKey = descriptionKey;
    }

    /// <summary>
    /// Completion comes from the OK callback handed to the panel, not from polling in Update.
    /// </summary>
    public override void StartStep()
    {
        SingleSceneSingleton<InGameGUIManager>.Instance.ShowJobCareerPanel(titleKey, descriptionKey, new Action(OnOkButtonPressed));
    }

    void OnOkButtonPressed()
    {
        jobHandler.StepDone();
    }

    PlayerEconomyManager EconomyManager => SingleSceneSingleton<PlayerEconomyManager>.Instance;
    private FarmOwnersManager FarmOwnerManager => SingleSceneSingleton<FarmOwnersManager>.Instance;
}
