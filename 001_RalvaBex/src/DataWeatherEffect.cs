using System.Globalization;
using UnityEngine;

/// <summary>
/// Weather effect row. Each range column is written "min-max" in the invariant culture, for
/// example "0.2-0.6"; GetValues reads one by its column name.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataWeatherEffect")]
public class DataWeatherEffect : BaseDataSheetHandle
{
    public string atmosphere;

    [SerializeField]
    private string durationInHours;
    [SerializeField]
    private string rain;
    [SerializeField]
    private string clouds;
    [SerializeField]
    private string thunder;
    [SerializeField]
    private string fogIntensity;
    [SerializeField]
    private string transitionTimeInHours;

    /// <summary>
    /// An unknown column name throws.
    /// </summary>
    public ValueRange GetValues(string column)
    {
        string range;

        switch (column)
        {
            case "durationInHours": range = durationInHours; break;
            case "rain": range = rain; break;
            case "clouds": range = clouds; break;
            case "thunder": range = thunder; break;
            case "fogIntensity": range = fogIntensity; break;
            case "transitionTimeInHours": range = transitionTimeInHours; break;
            default: throw new System.ArgumentException("Unknown weather column: " + column);
        }

        string[] bounds = range.Split('-');

        return new ValueRange
        {
            minValue = float.Parse(bounds[0], CultureInfo.InvariantCulture),
            maxValue = float.Parse(bounds[1], CultureInfo.InvariantCulture)
        };
    }
}
