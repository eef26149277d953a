using System.Globalization;
using UnityEngine;

/// <summary>
/// Settings row: one text value, read as text or as a number in the invariant culture.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataSettings")]
public class DataSettings : BaseDataSheetHandle
{
    public string value;

    public float GetFloatValue()
    {
        return float.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
    }

    public int GetIntValue()
    {
        return int.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
    }
}
