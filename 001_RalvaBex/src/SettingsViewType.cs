/// <summary>
/// The settings tab a row belongs to.
/// </summary>
public enum SettingsViewType
{
    None,
    Video,
    Audio,
    Gameplay,
    Controls,
    Controls_Controller,
    Tobii,
}
