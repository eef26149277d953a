/// <summary>
/// Four compass directions stored as sbyte, with North as zero and None as -1.
/// </summary>
public enum CardinalDirection : sbyte
{
	None = -1,
	North,
	East,
	South,
	West
}
