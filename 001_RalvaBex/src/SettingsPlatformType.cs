/// <summary>
/// A platform a settings row is shown on.
/// </summary>
public enum SettingsPlatformType
{
    None,
    PC,
    XBOX,
    XBOX_S,
    XBOX_X,
    PS4,
    PS4ProHD,
    PS4Pro4K,
}
