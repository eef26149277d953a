/*
 * Shows the items of one shop category in a grid and opens the upgrade view for attachments and
 * vehicles or the buy/sell view for livestock. SetCategory may be called before or after the view
 * is shown. isViewEnabled, set in ViewWillAppear and cleared in OnDisable, decides whether the
 * grid is filled at once or left to ViewWillAppear. selectedIndex stores the opened cell so the
 * grid jumps back to it when the view is re-enabled.
 */
using TMPro;
using TSInput;
using UnityEngine;
using UnityEngine.EventSystems;


public class ShopCategoryItemsViewController : FENRIREX.TSViewController
{
    [SerializeField]
    private ShopCategoryItemsGridViewHandler shopCategoryItemsViewHandler;

    [SerializeField]
    private ShopItemUpgradeViewController shopUpgradeViewController;

    [SerializeField]
    private LivestockBuySellViewController livestockBuySellViewController;

    [SerializeField] private LegendButtonController legend;
    [SerializeField] private TextMeshProUGUI textBreadCrumbCategory;

    private int selectedIndex;
    [HideInInspector] private string category;
    bool isViewEnabled;

    public void SetCategory(string category)
    {
        // A new category restarts the selection at the first cell.
        selectedIndex = 0;
        this.category = category;
        if (isViewEnabled)
        {
            AssignData();
        }
    }

    private void AssignData()
    {
        GUIUtil.SetTextLocalization(textBreadCrumbCategory, DataSheet.ShopCategoriesModel.GetCategoryNameKey(category));
        // If the category has no item list, the grid keeps whatever data it had before.
        if (DataSheet.ShopCategoriesModel.categoryItems.ContainsKey(this.category))
        {
            shopCategoryItemsViewHandler.SetDataSet(DataSheet.ShopCategoriesModel.categoryItems[this.category]);
        }
    }

    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);

        selectedIndex = 0;
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);        
        isViewEnabled = true;
        AssignData();
        
        legend.Clear();
        legend.AddStandardButton(StandardButtonType.Back, OnPressBack);
    }

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();

        // Jumps to the stored cell, then subscribes the handler, which OnDisable removes.
        shopCategoryItemsViewHandler.JumpToCell(selectedIndex, true, true);
		shopCategoryItemsViewHandler.OnSendMessage += OnSendMessage;
	}

    public void OnDisable()
    {
        isViewEnabled = false;
        shopCategoryItemsViewHandler.OnSendMessage -= OnSendMessage;
    }

    /// <summary>
    /// Only "Item Button Pressed" is handled, and only outside navigation transitions, so a view
    /// cannot be pushed twice.
    /// </summary>
    private void OnSendMessage(string message, object args)
    {
        switch (message)
        {
            case "Item Button Pressed":
                if (NavigationController == null || NavigationController.IsInTransition)
                {
                    return;
                }
                // The payload is expected to be a ShopCategoryItemData; its data type decides
                // which view opens.
                var item = args as ShopCategoryItemData;
                if (item.data is DataAttachment)
                {
                    shopUpgradeViewController.SetData(category, (item.data as DataAttachment));
                    NavigationController.PushViewController(shopUpgradeViewController);

                    selectedIndex = shopCategoryItemsViewHandler.SelectedCell;
                }
                else if (item.data is DataVehicle)
                {
                    shopUpgradeViewController.SetData(category, (item.data as DataVehicle));
                    NavigationController.PushViewController(shopUpgradeViewController);

                    selectedIndex = shopCategoryItemsViewHandler.SelectedCell;
                }
                else if (item.data is DataLivestock)
                {
                    var livestockData = item.data as DataLivestock;
                    // Livestock needs a player farm with a pen for that animal type. Without a
                    // farm, a popup explains that this is not possible yet; without the pen,
                    // nothing happens.
                    FarmGroup playerFarm = FarmGroupsManager.Instance.GetPlayerFarmGroup();
                    if (playerFarm != null)
                    {
                        var penData = DataSheet.PenModel.GetByAnimalType(livestockData.Type);
                        var pen = playerFarm.GetPen(penData.identifier);
                        if (pen != null)
                        {
                            livestockBuySellViewController.SetData(pen, false);
                            NavigationController.PushViewController(livestockBuySellViewController);
                            selectedIndex = shopCategoryItemsViewHandler.SelectedCell;
                        }
                    }
                    else
                    {
                        string titleKey = "farm_cant_do_this_yet_title";
                        string bodyKey = "farm_cant_do_this_yet_message";
                        TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Default, titleKey, bodyKey, null);
					}
                }
                break;
        }
    }

    /// <summary>
    /// Back is ignored during a transition, otherwise it pops this view.
    /// </summary>
    private void OnPressBack()
    {
        if (NavigationController == null || NavigationController.IsInTransition)
        {
            return;
        }

        NavigationController.PopViewController();
    }
}
