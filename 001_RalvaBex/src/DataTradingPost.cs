/*
 * Reads a trading post sheet row, turning the opening and closing columns into whole hours on each
 * call, so "08:30" gives 8.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Trading post row. Times are in game hours; opening and closing are "HH:MM" columns.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataTradingPost")]
public class DataTradingPost : BaseDataSheetHandle
{
    public string detailsKey;
    public float tradingFrequency;
    public float specialDealDuration;
    public float specialDealTriggerPercentage;
    public float timeBeforeSpecialDealActivation;

    [SerializeField]
    private string openingTime;
    [SerializeField]
    private string closingTime;

    public int GetOpeningTime()
    {
        return ParseHour(openingTime);
    }

    public int GetClosingTime()
    {
        return ParseHour(closingTime);
    }

    private static int ParseHour(string time)
    {
        // Only the text before the first colon is parsed, in the invariant culture, so minutes are
        // dropped. A value with no colon is parsed whole, and a non-number throws.
        return int.Parse(time.Split(':')[0], CultureInfo.InvariantCulture);
    }
}
