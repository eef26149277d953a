/// <summary>
/// How a settings row is shown; parsed from the option sheet by DataGameOption.
/// </summary>
public enum SettingsOptionType
{
    None,
    Help,
    Buttons,
    Progress,
    ProgressPerc,
    OptionPicker,
    Url,
}
