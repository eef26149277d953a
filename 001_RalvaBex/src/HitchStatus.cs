/// <summary>
/// Hitch link states: free, linked, or between them while linking or unlinking.
/// </summary>
public enum HitchStatus
{
	Free,
	Linked,
	Linking,
	Unlinking
}
