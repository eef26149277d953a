/// <summary>
/// Eight kinds of farmland work progress, with None first as the default.
/// </summary>
public enum FarmlandProgress
{
	None,
	Plowing,
	Cultivating,
	Pesticide,
	Water,
	Slurry,
	Fertilizer,
	Manure
}
