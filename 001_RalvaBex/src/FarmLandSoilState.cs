/// <summary>
/// Soil state of farmland: None is -1, Plowed is 0 and Cultivated is 1.
/// </summary>
public enum FarmLandSoilState
{
    None = -1,
	Plowed,
	Cultivated
}
