using UnityEngine;

/// <summary>
/// Farm row with starting owner and storage capacities.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataFarms", fileName = "New DataFarms")]
public class DataFarms : BaseDataSheetHandle
{
    /// <summary>
    /// Farm name key.
    /// </summary>
    public string nameKey;

    /// <summary>
    /// Starting owner Id.
    /// </summary>
    public string startingOwner;

    /// <summary>
    /// Fuel capacity in L.
    /// </summary>
    public int fuelCapacity;

    /// <summary>
    /// Seeds capacity in kg.
    /// </summary>
    public int seedsCapacity;

    /// <summary>
    /// Pesticide capacity in L.
    /// </summary>
    public int pesticideCapacity;

    /// <summary>
    /// Fertilizer capacity in L.
    /// </summary>
    public int fertilizerCapacity;

    /// <summary>
    /// Animal food capacity in kg.
    /// </summary>
    public int animalFoodCapacity;
}
