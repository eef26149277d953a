using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item in a shop category: its icon, and a shop button that buys or opens the item.
/// </summary>
public class ShopCategoryItemsGridViewCell : SelectableGridViewCell<ShopCategoryItemData>
{
    [SerializeField]
    private Image imageIcon;
    [SerializeField]
    private Button shopButton;

    private void Awake()
    {
        shopButton.onClick.AddListener(() => { ((ShopCategoryItemsGridViewHandler)owner).OnShopButtonPressed(); });
    }

    public override void Refresh()
    {
        if (data.data is DataAttachment)
        {
            IconResources.LoadIconToImage(imageIcon, IconFolderTypes.Attachments, IconSizeTypes.X128, data.data.identifier);
        }
        else if (data.data is DataLivestock)
        {
            IconResources.LoadIconToImage(imageIcon, IconFolderTypes.Livestock, IconSizeTypes.X128, data.data.identifier);
        }
        else
        {
            IconResources.LoadIconToImage(imageIcon, IconFolderTypes.Vehicles, IconSizeTypes.X128, data.data.identifier);
        }
    }
}
