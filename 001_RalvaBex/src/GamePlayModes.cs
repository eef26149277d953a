/// <summary>
/// Two play modes, career and free, with CareerMode as the default.
/// </summary>
public enum GamePlayModes
{
	CareerMode,
	FreeMode
}
