/*
 * Serializable save data for farm fields: FarmFieldsData wraps a list of FarmFieldData records.
 * Each record holds ownership, growth counters, the automatic cycle's state and five field
 * condition values. The condition values live in private serialized fields and are reached through
 * properties or an index, both of which clamp every write to the 0–1 range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FarmFieldsData
{
    public List<FarmFieldData> farmFields = new List<FarmFieldData>();
}

[Serializable]
public class FarmFieldData
{
    public string identifier;
    public string ownerId;
    public string farmId;
    public uint growthUnitSum;
    public uint[] growthUnitLog;
    public uint[] cropsCount;
    public double localTime;

    /// <summary>
    /// Private but marked SerializeField, so Unity still saves them while code goes through the
    /// clamping properties.
    /// </summary>
    [SerializeField]
    private double percentagePlowed;
    [SerializeField]
    private double percentageCultivated;
    [SerializeField]
    private double percentageNoninfested;
    [SerializeField]
    private double percentageWatered;
    [SerializeField]
    private double percentageNutrated;

    public FarmLandSoilState cycleSoilState;
    public FarmLandCropState cycleCropState;
    public FieldCropType cycleCropType;
    public FieldCropGrowthStage cropGrowthStage;
    public FarmFieldCycleStatesTypes cycleStateType;
    public bool performCycleSetup;
    public FieldCropGrowthStage debugGrowthStage;
    /// <summary>
    /// double.MinValue marks a crop that has not been sown; FarmFieldCycleStates starts its
    /// snapshot with the same value.
    /// </summary>
    public double cycleCropTimeStamp = double.MinValue;

    /// <summary>
    /// Indexes 0 to 4 map to plowed, cultivated, non-infested, watered and nutrients, in that
    /// order; any other index throws ArgumentOutOfRangeException. Writes are clamped here and again
    /// in the property, with the same result.
    /// </summary>
    public double this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return PercentagePlowed;
                case 1:
                    return PercentageCultivated;
                case 2:
                    return PercentageNoninfested;
                case 3:
                    return PercentageWatered;
                case 4:
                    return PercentageNutrated;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        set
        {
            switch (index)
            {
                case 0:
                    PercentagePlowed = MathUtil.MathUtil.Clamp01(value);
                    break;
                case 1:
                    PercentageCultivated = MathUtil.MathUtil.Clamp01(value);
                    break;
                case 2:
                    PercentageNoninfested = MathUtil.MathUtil.Clamp01(value);
                    break;
                case 3:
                    PercentageWatered = MathUtil.MathUtil.Clamp01(value);
                    break;
                case 4:
                    PercentageNutrated = MathUtil.MathUtil.Clamp01(value);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Number of values the indexer accepts, for loops from 0 to Length − 1.
    /// </summary>
    public int Length
    {
        get { return 5; }
    }

    public double PercentagePlowed
    {
        get { return percentagePlowed; }
        // Clamped on every write, so 1.3 is stored as 1 and −0.2 as 0.
        set { percentagePlowed = MathUtil.MathUtil.Clamp01(value); }
    }

    public double PercentageCultivated
    {
        get { return percentageCultivated; }
        set { percentageCultivated = MathUtil.MathUtil.Clamp01(value); }
    }

    public double PercentageNoninfested
    {
        get { return percentageNoninfested; }
        set { percentageNoninfested = MathUtil.MathUtil.Clamp01(value); }
    }

    public double PercentageWatered
    {
        get { return percentageWatered; }
        set { percentageWatered = MathUtil.MathUtil.Clamp01(value); }
    }

    public double PercentageNutrated
    {
        get { return percentageNutrated; }
        set { percentageNutrated = MathUtil.MathUtil.Clamp01(value); }
    }
}
