/// <summary>
/// Tells a button press apart from its release. Pressed is zero.
/// </summary>
public enum ButtonInteractionType
{
	Pressed,
	Released
}
