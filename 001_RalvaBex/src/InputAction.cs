/// <summary>
/// Rewired action names used from code.
/// </summary>
public static class InputAction
{
    public const string UIHorizontal = "UIHorizontal";
    public const string UISubmit = "UISubmit";
    public const string UIDelete = "UIDelete";
    public const string UI_X = "UI_X";
    public const string UI_Y = "UI_Y";
}
