using UnityEngine;

/// <summary>
/// Field row. The starting state fields hold identifiers as strings and are resolved elsewhere.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataField", fileName = "New DataField")]
public class DataField : BaseDataSheetHandle
{
    /// <summary>
    /// Gets or sets the key for the field rentals name and description.
    /// </summary>
    public string nameKey;

    /// <summary>
    /// Gets or sets the farm owner id.
    /// </summary>
    public string startingOwner;

    /// <summary>
    /// Gets or sets the belonging farm id.
    /// </summary>
    public string startingFarmId;

    /// <summary>
    /// Gets or sets the starting percentage not infested.
    /// </summary>
    public double startingPercentageNoninfested;

    /// <summary>
    /// Gets or sets the starting percentage watered.
    /// </summary>
    public double startingPercentageWatered;

    /// <summary>
    /// Gets or sets the starting percentage nutrated.
    /// </summary>
    public double startingPercentageNutrated;

    /// <summary>
    /// Gets or sets the field cycle state.
    /// </summary>
    public string startingCycleState;

    /// <summary>
    /// Gets or sets the field cycle crop.
    /// </summary>
    public string startingCycleCrop;

    /// <summary>
    /// Gets or sets the field cycle crop stage.
    /// </summary>
    public string startingCycleCropStage;

    /// <summary>
    /// Gets or sets the Field value.
    /// </summary>
    public int value;
}
