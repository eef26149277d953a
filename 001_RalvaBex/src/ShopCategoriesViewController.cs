/*
 * Lists the shop categories of one shop type and opens a follow-up view for the chosen one. On
 * each appear, the list is filtered by filterShopCategory. Both the legend's select action and the
 * grid's "Category Selected" message use the same branching: the four supplies identifiers open
 * the supplies view when SetData reports shops, and every other identifier opens the category
 * items view. selectedIndex stores the chosen cell so it is selected again when the view is
 * re-enabled.
 */
using TMPro;
using TSInput;
using UnityEngine;


public class ShopCategoriesViewController : BaseIngameOptionsViewController
{
	[SerializeField]
	private ShopCategoriesGridViewHandler shopCategoryViewHandler;
	[SerializeField]
	private ShopCategoryItemsViewController shopItemViewController;
	[SerializeField]
    private SuppliesPurchaseViewController suppliesPurchaseViewController;

	private PlayerEconomyManager PlaySettingsManager { get { return SingleSceneSingleton<PlayerEconomyManager>.Instance; } }

	private int selectedIndex;
	/// <summary>
	/// Matched against each category's shopType; null or empty shows every category.
	/// </summary>
	public string filterShopCategory = "Equipment";

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);

		string buttonName = name;

		if (legend != null)
		{
			// The select action opens the currently highlighted category, the same as clicking its
			// cell.
			legend.Add("UISelect", new ButtonLegendSettings(0, RFSInput.ActiontoIconTable["UISelect"], true, true, true, true),
							GoToCategoryItemsView);
		}

		System.Collections.Generic.List<DataShopCategories> items;
		if (string.IsNullOrEmpty(filterShopCategory))
		{
			items = DataSheet.ShopCategoriesModel.data;
		}
		else
		{
			items = DataSheet.ShopCategoriesModel.data.FindAll((DataShopCategories i) => { return i.shopType == filterShopCategory; });
		}
		shopCategoryViewHandler.SetDataSet(items);
	}

	public void ResetSelection()
	{
		selectedIndex = 0;
	}

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();

		// The handler is subscribed here and removed in ViewDidDisappear, which keeps the
		// subscriptions paired.
		shopCategoryViewHandler.SelectCell(selectedIndex, false, false);
		shopCategoryViewHandler.OnSendMessage += OnSendMessage;
	}

	public override void ViewWillDisappear(bool animated)
	{
		base.ViewWillDisappear(animated);
		// Any stored selection is discarded, so the next appearance starts at the first cell
		// unless it is set again.
		selectedIndex = 0;
	}

	public override void ViewDidDisappear(bool animated)
	{
		base.ViewDidDisappear(animated);

		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
		shopCategoryViewHandler.OnSendMessage -= OnSendMessage;
	}

	private void GoToCategoryItemsView()
	{
		string categoryIdentifier = shopCategoryViewHandler.GetSelectedCell().data.identifier;
		// These four identifiers are parsed into SuppliesType; if SetData reports no shops, no
		// view is pushed.
		if (categoryIdentifier.Equals("SHP_Seeds") ||
			categoryIdentifier.Equals("SHP_Insecticide") ||
			categoryIdentifier.Equals("SHP_Fertilizer") ||
			categoryIdentifier.Equals("SHP_Feed"))
		{
			// Handle supplies navigation
			SuppliesType clickedGoodType = IdentifierExtensions.EnumExtensions.ParseIdentifierEnum<SuppliesType>(categoryIdentifier);
			bool hasShops = suppliesPurchaseViewController.SetData(clickedGoodType);
            if (hasShops)
            {
                NavigationController.PushViewController(suppliesPurchaseViewController);
            }
		}
		else
		{
			shopItemViewController.SetCategory(categoryIdentifier);
			NavigationController.PushViewController(shopItemViewController);
		}

        // Stored after navigating, so returning re-selects the cell that was opened.
        selectedIndex = shopCategoryViewHandler.SelectedCell;
	}

	private void OnSendMessage(string message, object args)
	{
		// Messages are ignored during a navigation transition so a second click cannot push
		// another view.
		if (NavigationController == null || NavigationController.IsInTransition)
		{
			return;
		}

		switch (message)
		{
		case "Category Selected":
			// Handle normal navigation
			string clickedCategoryIdentifier = args.ToString();
			if (clickedCategoryIdentifier.Equals("SHP_Seeds") ||
				clickedCategoryIdentifier.Equals("SHP_Insecticide") ||
				clickedCategoryIdentifier.Equals("SHP_Fertilizer") ||
				clickedCategoryIdentifier.Equals("SHP_Feed"))
			{
				// Handle supplies navigation
				SuppliesType clickedGoodType = IdentifierExtensions.EnumExtensions.ParseIdentifierEnum<SuppliesType>(clickedCategoryIdentifier);
				bool hasShops = suppliesPurchaseViewController.SetData(clickedGoodType);
                if (hasShops)
                {
                    NavigationController.PushViewController(suppliesPurchaseViewController);
                }
			}
			else
			{
				shopItemViewController.SetCategory(clickedCategoryIdentifier);
				NavigationController.PushViewController(shopItemViewController);
			}
			break;
		}

        // Runs for every message that passes the transition guard, not only for category
        // selections.
        selectedIndex = shopCategoryViewHandler.SelectedCell;
    }
}
