// Stand-in for the game scene's in-game options tabs: each tab's view and the views its code pushes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static partial class SceneBuilders
{
    /// <summary>
    /// The options' tabs in the tab bar's order, each view inactive until its tab shows it.
    /// </summary>
    private static void OptionsTabs(IngameOptionsNavigationController options)
    {
        LivestockBuySellViewController buySell = Widgets(View<LivestockBuySellViewController>());
        Set(buySell, "picker", Widgets(Child<PurchaseLivestockAmountPicker>(buySell)));
        Button(buySell, "BuySell", buySell.OnPressBuyOrSell);
        Button(buySell, "Cancel", buySell.OnPressCancel);
        Tab(options, "menu_button_map", MapView());
        Tab(options, "menu_button_shop", Shop(buySell));
        VehicleOverviewViewController vehicles = View<VehicleOverviewViewController>();
        VehicleOverviewTableViewHandler vehicleTable = Table<VehicleOverviewTableViewHandler>(vehicles, "vehicleOverviewTableViewHandler");
        VehicleOverviewTableViewCell vehicleCell = Widgets(Prefab<VehicleOverviewTableViewCell>());
        Set(vehicleTable, "cellPrefab", Set(vehicleCell, "effectSelectDeselect", Child<FENRIREX.TSEffectsGroup>(vehicleCell)));
        VehicleSelectViewController vehicle = Widgets(View<VehicleSelectViewController>());
        Set(vehicle, "viewHandler", Set(Widgets(Child<VehicleSelectViewHandler>(vehicle)), "vehicleCapabilities", new List<VehicleCapabilityImage>()));
        Set(vehicles, "vehicleSelectViewController", Set(vehicle, "legend", Legend(vehicle)));
        Button(vehicles, "Accept", vehicles.OnPressAccept);
        Tab(options, "menu_button_vehicles", vehicles);
        Tab(options, "menu_button_market", Market());
        WorkersViewController workers = Widgets(View<WorkersViewController>());
        WorkersViewCell workerCell = Set(Widgets(Prefab<WorkersViewCell>()), "equipmentImages", new Image[0]);
        Set(Table<WorkersViewHandler>(workers, "workersViewHandler"), "cellPrefab", workerCell);
        Tab(options, "menu_button_workers", workers);
        FinanceViewController finance = View<FinanceViewController>();
        FinanceViewCell financeCell = Widgets(Prefab<FinanceViewCell>());
        Set(financeCell, "dayPriceTexts", Parts<TextMeshProUGUI>(financeCell, 7));
        Set(Table<FinanceViewHandler>(finance, "financeViewHandler"), "cellPrefab", financeCell);
        FinanceViewMiscellaneous misc = Set(Widgets(Child<FinanceViewMiscellaneous>(finance)), "dayTexts", new TextMeshProUGUI[7]);
        Set(finance, "financeViewMiscellaneous", Set(misc, "totalPriceTexts", new TextMeshProUGUI[7]));
        Button(finance, "Borrow", finance.Borrow);
        Button(finance, "Repay", finance.Repay);
        Tab(options, "menu_button_finances", finance);
        LivestockViewController livestock = View<LivestockViewController>();
        Set(livestock, "livestockBuySellViewController", buySell);
        Set(livestock, "livestockViewHandler", Set(Child<LivestockViewHandler>(livestock), "cellPrefab", Widgets(Prefab<LivestockViewCell>())));
        Set(livestock, "livestockStatsView", Widgets(Child<LivestockStatsView>(livestock)));
        Button(livestock, "Sell", livestock.OnPressSell);
        Tab(options, "menu_button_livestock", livestock);
        JobLogViewController jobLog = Widgets(View<JobLogViewController>());
        Tab(options, "menu_button_joblog", Set(jobLog, "equipmentManager", Child<JobEquipmentUsingManager>(jobLog)));
    }

    /// <summary>
    /// The map: its markers' icons under the scrolled content, the cursor in the viewport's middle,
    /// the title and field stats of the marker under it, and the waypoint legend.
    /// </summary>
    private static MapViewController MapView()
    {
        MapViewController map = View<MapViewController>();
        RectTransform viewport = Child<RectTransform>(map, "Viewport");
        ManualDragScrollRect scroll = Child<ManualDragScrollRect>(viewport, "Scroll");
        scroll.content = Child<RectTransform>(scroll, "Content");
        Set(map, "scrollRect", scroll);
        Set(map, "viewport", viewport);
        Set(map, "mapMarkersContainer", scroll.content);
        Set(map, "cursor", Child<RectTransform>(map, "Cursor"));
        Set(map, "mapFieldStatsViewController", Widgets(Child<MapFieldStatsViewController>(map)));
        return Widgets(Set(map, "legend", Legend(map)));
    }

    /// <summary>
    /// MapManager's icon for each marker on the menu map.
    /// </summary>
    private static MapIcon MenuMapIcon()
    {
        MapIcon icon = Prefab<MapIcon>();
        return Set(Set(icon, "rectTransform", icon.gameObject.AddComponent<RectTransform>()), "image", Child<Image>(icon));
    }

    /// <summary>
    /// The shop: its categories, a category's items, an item's upgrades, and the supplies and
    /// livestock views that a category or an item opens.
    /// </summary>
    private static ShopCategoriesViewController Shop(LivestockBuySellViewController buySell)
    {
        ShopItemUpgradeViewController upgrade = Widgets(View<ShopItemUpgradeViewController>());
        UpgradeSelectOptions colors = Widgets(Child<UpgradeSelectOptions>(upgrade));
        Set(upgrade, "colorOptions", Set(colors, "colorOptionPrefab", Widgets(Prefab<ColorOption>())));
        Set(upgrade, "engine", Widgets(Child<UpgradeSelectTab>(upgrade, "Engine")));
        Set(upgrade, "frontloader", Widgets(Child<UpgradeSelectTab>(upgrade, "Front loader")));
        ShopCategoryItemsViewController items = Widgets(View<ShopCategoryItemsViewController>());
        ShopCategoryItemsGridViewHandler itemGrid = Widgets(Child<ShopCategoryItemsGridViewHandler>(items));
        Set(itemGrid, "vehicleCapabilities", new List<VehicleCapabilityImage>());
        Set(items, "shopCategoryItemsViewHandler", Set(itemGrid, "cellPrefab", Widgets(Prefab<ShopCategoryItemsGridViewCell>())));
        Set(items, "shopUpgradeViewController", upgrade);
        Set(items, "livestockBuySellViewController", buySell);
        Set(items, "legend", Legend(items));
        SuppliesPurchaseViewController supplies = Widgets(View<SuppliesPurchaseViewController>());
        Set(supplies, "amountValuePicker", Widgets(Child<PurchaseAmountValuePicker>(supplies)));
        ShopCategoriesViewController categories = View<ShopCategoriesViewController>();
        ShopCategoriesGridViewHandler categoryGrid = Child<ShopCategoriesGridViewHandler>(categories);
        Set(categories, "shopCategoryViewHandler", Set(categoryGrid, "cellPrefab", Widgets(Prefab<ShopCategoriesGridViewCell>())));
        Set(categories, "shopItemViewController", items);
        return Set(categories, "suppliesPurchaseViewController", supplies);
    }

    /// <summary>
    /// The market: a row per trading post with a price column for each of the data sheet's 15
    /// products, and the player's stock.
    /// </summary>
    private static MarketDataViewController Market()
    {
        MarketDataViewController market = View<MarketDataViewController>();
        const int products = 15;
        MarketDataRow row = Widgets(Prefab<MarketDataRow>());
        Set(row, "cellBackgrounds", Parts<Image>(row, products));
        Set(row, "productPriceTexts", Parts<TextMeshProUGUI>(row, products));
        Set(row, "indicators", Array.ConvertAll(Parts<UIFlippable>(row, products), flip => flip.gameObject.AddComponent<Image>().gameObject.AddComponent<MarketPriceIndicator>()));
        Set(Table<MarketDataViewHandler>(market, "marketDataViewHandler"), "marketDataRowPrefab", row);
        return Set(market, "playerStockDataRow", Widgets(Child<PlayerStockDataRow>(market)));
    }

    /// <summary>
    /// A table of the view, set on its field, with the scroller that asks it for its rows.
    /// </summary>
    private static T Table<T>(Component view, string field) where T : Component
    {
        T table = Child<T>(view, field);
        Set(view, field, Set(table, "scroller", Child<EnhancedScroller>(table, "Scroller")));
        return table;
    }

    /// <summary>
    /// Count children of the parent with the component, as a row holds its columns.
    /// </summary>
    private static T[] Parts<T>(Component parent, int count) where T : Component
    {
        T[] parts = new T[count];
        for (int i = 0; i < count; i++)
        {
            parts[i] = Child<T>(parent, typeof(T).Name + " " + i);
        }
        return parts;
    }

    /// <summary>
    /// A tab of the options: its identifier (also its label's key) and the view it shows.
    /// </summary>
    private static void Tab(IngameOptionsNavigationController options, string identifier, FENRIREX.TSViewController view)
    {
        object tab = Activator.CreateInstance(typeof(IngameOptionsNavigationController).GetNestedType("TabView", BindingFlags.NonPublic));
        Set(Set(tab, "tabIdentifier", identifier), "viewController", view);
        ((IList)Field(typeof(IngameOptionsNavigationController), "viewControllers").GetValue(options)).Add(tab);
    }
}
