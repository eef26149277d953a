using UnityEngine;

/// <summary>
/// Field cycle timing and growth thresholds.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataFieldCycle", fileName = "New DataFieldCycle")]
public class DataFieldCycle : BaseDataSheetHandle
{
    /// <summary>
    /// Needed stage hours.
    /// </summary>
    public float HarvestedStageHours;

    /// <summary>
    /// Needed stage hours.
    /// </summary>
    public float PlowedStageHours;

    /// <summary>
    /// Needed stage hours.
    /// </summary>
    public float CultivatedStageHours;

    /// <summary>
    /// The threshold of water that a crop needs in order to start growing.
    /// </summary>
    public float WaterThreshold;

    /// <summary>
    /// The threshold of fertilizer that a crop needs in order to start growing.
    /// </summary>
    public float FertilizeThreshold;

    /// <summary>
    /// The threshold of pesticide that a crop needs in order to start growing.
    /// </summary>
    public float PesticideThreshold;

    /// <summary>
    /// Needed stage time.
    /// </summary>
    public float HarvestedStageSeconds
    {
        get
        {
            // Converts hours to seconds at 3600 per hour. For example, 1.5 hours gives 5400.
            return HarvestedStageHours * 3600;
        }
    }

    /// <summary>
    /// Needed stage time.
    /// </summary>
    public float PlowedStageSeconds
    {
        get
        {
            return PlowedStageHours * 3600;
        }
    }

    /// <summary>
    /// Needed stage time.
    /// </summary>
    public float CultivatedStageSeconds
    {
        get
        {
            return CultivatedStageHours * 3600;
        }
    }
}
