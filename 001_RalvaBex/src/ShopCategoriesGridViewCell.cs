using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop category in the categories grid: its icon and localized name.
/// </summary>
public class ShopCategoriesGridViewCell : SelectableGridViewCell<DataShopCategories>
{
    [SerializeField]
    private TextMeshProUGUI textName;
    [SerializeField]
    private Image imageIcon;

    public override void Refresh()
    {
        GUIUtil.SetTextLocalization(textName, data.categoryKey);
        IconResources.LoadIconToImage(imageIcon, IconFolderTypes.ShopCategories, IconSizeTypes.X128, data.icon);
    }
}
