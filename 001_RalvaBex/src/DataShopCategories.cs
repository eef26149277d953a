using UnityEngine;

/// <summary>
/// Shop category row; shopType names the shop that lists it (Equipment, Livestock, Supplies).
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataShopCategories")]
public class DataShopCategories : BaseDataSheetHandle
{
    public string categoryKey;
    public string icon;
    public string shopType;
}
