/// <summary>
/// Nine job kinds from plowing to spraying, with None as the default zero.
/// </summary>
public enum JobTypes
{
	None,
	Plowing,
	Cultivating,
	Mowing,
	Seeding,
	Harvesting,
	Chopping,
	Watering,
	Fertilizing,
	Spraying
}
