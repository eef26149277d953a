/// <summary>
/// Names five atmosphere conditions: clear, storm, clouded, rain and fog.
/// </summary>
public enum AtmosphereType
{
	Clear,
	Storm,
	Clouded,
	Rain,
	Fog
}
