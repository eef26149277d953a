/*
 * Holds one difficulty preset row: its starting money, loan terms, price modifiers, and level
 * names for time scale, plant growth and field stats speed, read directly from public fields.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataDifficulty", fileName = "New DataDifficulty")]
public class DataDifficulty : BaseDataSheetHandle
{
    public string titleKey;
    public string descriptionKey;
    public int startCapital;
    public float loanInterest;
    public int loanStartAmount;
    public int loanMaxAmount;
    public float materialPriceIncrease;
    public float marketPriceDecrease;
    public string timeScaleLevel;
    public string plantGrowthSpeedLevel;
    public string fieldStatsSpeedLevel;
    public bool automaticEngineStart;
    public float staminaDepletionTime;
}
