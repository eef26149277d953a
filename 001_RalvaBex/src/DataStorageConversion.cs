using UnityEngine;

/// <summary>
/// Storage conversion row: a vehicle turns one PROD_ storage type into another at a ratio.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataStorageConversion")]
public class DataStorageConversion : BaseDataSheetHandle
{
    public string vehicle;
    public string fromStorageType;
    public string toStorageType;
    public double ratio;
}
