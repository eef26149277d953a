/// <summary>
/// Crop growth stages from Sown to Withered, with None as -1.
/// </summary>
public enum FieldCropGrowthStage
{
    None = -1,
    Sown,
    Sapling,
    Halfway,
    Harvestable,
    Withered
}
