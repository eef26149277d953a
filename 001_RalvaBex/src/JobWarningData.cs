/// <summary>
/// A job warning on the HUD with the seconds left before the job fails.
/// </summary>
public class JobWarningData
{
    public string titleKey;
    public string descriptionKey;
    public float warningTime;
}
