/// <summary>
/// Pairs a setting identifier with the setting's current value, both held as strings.
/// </summary>
public struct GameSettingObject
{
    public string identifier;
    public string currentValue;

    public GameSettingObject(string identifier, string value)
    {
        this.identifier = identifier;
        this.currentValue = value;
    }
}
