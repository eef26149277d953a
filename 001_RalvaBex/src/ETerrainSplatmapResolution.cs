/// <summary>
/// Three splatmap resolution choices whose values are 0 to 2, not pixel counts.
/// </summary>
public enum ETerrainSplatmapResolution
{
	RESOLUTION_512,
	RESOLUTION_1024,
	RESOLUTION_2048
}
