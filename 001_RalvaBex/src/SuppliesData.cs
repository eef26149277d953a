using System;

/// <summary>
/// A farm's supplies and their capacities. A value type: callers change a copy and hand it back
/// through FarmGroup.SetSuppliesData.
/// </summary>
[Serializable]
public struct SuppliesData
{
    public int seeds;
    public int fertilizer;
    public int pesticides;
    public int animalFood;

    public int maxSeeds;
    public int maxFertilizer;
    public int maxPesticides;
    public int maxAnimalFood;
}
