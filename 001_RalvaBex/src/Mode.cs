/// <summary>
/// Two perspectives: FirstPerson is zero and the default, ThirdPerson is one.
/// </summary>
public enum Mode
{
	FirstPerson,
	ThirdPerson
}
