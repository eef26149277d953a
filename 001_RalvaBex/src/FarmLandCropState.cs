/// <summary>
/// Crop state of farmland: None is -1, Sown is 0 and Harvested is 1.
/// </summary>
public enum FarmLandCropState
{
    None = -1,
	Sown,
	Harvested
}
