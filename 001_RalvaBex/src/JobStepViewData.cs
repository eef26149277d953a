/// <summary>
/// What the HUD shows for the running step of a job; the step handler fills everything but the
/// job's title.
/// </summary>
public class JobStepViewData
{
    public string titleKey;
    public string titleCareerKey;
    public string stepDescription;
    public string descriptionMarkerType;
    public string[] actions;
    public bool showStepDescription;
    public bool updateStepDescription;
    public bool showProgressBar;
    public bool showTime;
    public int time;
    public float progress;

    public JobStepViewData(JobContainerData jobData)
    {
        titleKey = jobData.JobDesignData.titleKey;
    }
}
