/// <summary>
/// Three difficulty levels, Easy, Normal and Hard, with values zero to two.
/// </summary>
public enum DifficultyTypes
{
	Easy,
	Normal,
	Hard
}
