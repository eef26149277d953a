/// <summary>
/// Legend buttons that LegendButtonController maps to their "UI" input actions.
/// </summary>
public enum StandardButtonType
{
    Submit,
    Select,
    Ok,
    Yes,
    No,
    Cancel,
    Back,
}
