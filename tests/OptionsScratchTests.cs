using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Scratch, to be folded into the level-based tests as they move onto the start's scenes: each job's
/// screen in the start's GameScene reached the player's way (the options key and the tab bar, or a
/// shop), with the check the issue asks for there.
/// </summary>
public class OptionsScratchTests
{
    private static int Money => PlayerEconomyManager.Instance.data.GetMoneyAmount();

    private static string Text(Component view, string widget)
    {
        return view.transform.Find(widget).GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>
    /// Job 34, for PlaceAndRemoveAMapWaypoint: the map tab's waypoint key places one at the cursor,
    /// over the player, its icon on the map; once the legend offers it, the delete key asks and
    /// removes it.
    /// </summary>
    [Fact]
    public void MapTabPlacesAndRemovesAWaypoint()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
        MapViewController map = ViewTests.OptionsTab<MapViewController>("menu_button_map");
        Boot.Press("UISetWaypoint");
        MapManager.MapMarkerEntry waypoint = MapManager.Instance.mapMarkers.Single(i => i.owner.MarkerType == "map_waypoint");
        Vector3 player = PlayerGroupManager.PlayerGroup.playerMovement.transform.position;
        Assert.Equal(new Vector3(player.x, 0f, player.z), waypoint.owner.transform.position);
        Assert.Same(map.markerParent, waypoint.menuMapIcon.transform.parent);

        Boot.Press("UIDeleteWaypoint");
        Object.FindObjectOfType<FENRIREX.TSPopupViewHandler>().ButtonPressed(0);
        Boot.Frames(2);
        Assert.DoesNotContain(MapManager.Instance.mapMarkers, i => i.owner.MarkerType == "map_waypoint");
        Assert.True(waypoint.menuMapIcon == null);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Job 16, for SuppliesBoughtInTheShopFillTheFarmAndAreCharged: at a supplies shop the seeds
    /// category opens the supplies view, whose submit buys the picked seeds into the player's farm.
    /// </summary>
    [Fact]
    public void SuppliesViewBuysSeedsForTheFarm()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene(farm => { });
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        int start = Money;
        ViewTests.Shop("Supplies");
        Boot.Press("UISubmit");
        SuppliesPurchaseViewController supplies = ViewTests.Top<SuppliesPurchaseViewController>();
        supplies.GetComponentInChildren<PurchaseAmountValuePicker>().CurrentValue = 1001;
        Assert.Equal("901", Text(supplies, "costText"));
        Boot.Press("UISubmit");
        Assert.Equal(1001, FarmGroupsManager.Instance.GetPlayerFarmGroup().GetSuppliesData().seeds);
        Assert.Equal(start - 901, Money);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Job 17, for LivestockPickerOffersWhatTheMoneyPays: at a livestock shop the cows' buy view
    /// offers no more animals than the money pays for.
    /// </summary>
    [Fact]
    public void LivestockBuyViewOffersWhatTheMoneyPays()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene(farm =>
        {
            PenObject cowPen = SceneBuilders.Set(SceneBuilders.Child<PenObject>(farm, "Pen_Cows"), "penIdentifier", "Pen_Cows");
            SceneBuilders.Set(cowPen, "mapMarker", cowPen.gameObject.AddComponent<MapMarker>());
        });
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        PlayerEconomyManager.Instance.PerformPurchase(Money - 23000, PlayerTransactionType.Other, false);
        ViewTests.Shop("Livestock");
        Boot.Press("UISubmit");
        ViewTests.Top<ShopCategoryItemsViewController>().GetComponentInChildren<ShopCategoryItemsGridViewHandler>().SelectCell(1, true);
        Boot.Press("UISubmit");
        PurchaseLivestockAmountPicker picker = ViewTests.Top<LivestockBuySellViewController>().GetComponentInChildren<PurchaseLivestockAmountPicker>();
        Assert.Equal(23000 / DataSheet.LivestockModel.GetBuyPriceForAnimal("LS_Cow", DataSheet.LivestockModel.GetById("LS_Cow").initialHealth), picker.maxValue);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Job 14, for MoneyLoanMarketAndClockRunFromTheConsole: the market tab has a row per trading
    /// post, whose price columns read its products' prices.
    /// </summary>
    [Fact]
    public void MarketTabReadsThePostsPrices()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
        MarketDataViewController market = ViewTests.OptionsTab<MarketDataViewController>("menu_button_market");
        TradingPostInstance mill = EconomyManager.Instance.tradingPosts.Find(t => t.data.identifier == "TP_GrainMill");
        ProductInstance wheat = mill.productInstances.Find(p => p.data.identifier == "PROD_WHEAT");
        Assert.Equal(EconomyManager.Instance.tradingPosts.Count, market.GetComponentsInChildren<MarketDataRow>().Length);
        int column = EconomyManager.Instance.GetProductNames().IndexOf(wheat.data.productName);
        Assert.Equal(wheat.currentPrice.ToString(), Text(mill.GetView(), "TextMeshProUGUI " + column));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Job 27, for HiredWorkerPloughsTheField: the workers tab lists the hired worker on its field.
    /// </summary>
    [Fact]
    public void WorkersTabListsTheHiredWorker()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
        // Stands in for the hire that HiredWorkerPloughsTheField makes on its level: the manager's
        // own worker start with a tractor and a plough on Field_3.
        VehicleTests.TractorPrefab();
        VehicleTests.AttachmentPrefab("ATT_Plow");
        VehicleAttachment plough = EquipmentManager.Instance.CreateAttachment("ATT_Plow", Vector3.zero, Quaternion.identity, true, false, true);
        GameObject fieldObject = new GameObject("Field_3");
        fieldObject.SetActive(false);
        WorkerStartInformationData hire = new WorkerStartInformationData { farmField = fieldObject.AddComponent<FarmField>(), jobAttachment = plough, workTime = 3600f, workerSalary = 500 };
        hire.farmField.fieldIdentifier = "Field_3";
        hire.vehicle = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", Vector3.zero, Quaternion.identity, true, false, false, true);
        hire.attachments = new System.Collections.Generic.List<VehicleAttachment> { plough };
        typeof(FarmWorkersManager).GetMethod("CreateWorker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(FarmWorkersManager.Instance, new object[] { hire });

        WorkersViewCell row = ViewTests.OptionsTab<WorkersViewController>("menu_button_workers").GetComponentsInChildren<WorkersViewCell>().Single();
        Assert.Equal(TSLocalization.GetTranslation(hire.workerKey), Text(row, "workerNameText"));
        Assert.Equal(TSLocalization.GetTranslation(DataSheet.FieldModel.GetById("Field_3").nameKey), Text(row, "plotNameText"));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Job 29, for BoardJobRunsAndCancelPunishes: the job log tab. A board job needs the level's
    /// field, which VehicleTests.GameScene cannot add before the farmland wakes, so here the tab shows
    /// no job. Once the board job is accepted, the moved test adds after opening the tab:
    /// Assert.Equal(TSLocalization.GetTranslation(JobsManager.Instance.GetJobInformation().jobDesignData.titleKey), Text(jobLog, "jobTitle"));
    /// and Boot.Press("UISubmit") there cancels the job.
    /// </summary>
    [Fact]
    public void JobLogTabShowsTheCurrentJob()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
        JobLogViewController jobLog = ViewTests.OptionsTab<JobLogViewController>("menu_button_joblog");
        Assert.Equal(TSLocalization.GetTranslation(JobLogViewController.careerFinishedTitle), Text(jobLog, "careerJobTitle"));
        Assert.False(jobLog.transform.Find("jobContainer").gameObject.activeSelf);
        Assert.False(jobLog.transform.Find("cancelButton").gameObject.activeSelf);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// Job 25: the vehicles tab lists the player's tractor; submit opens its view, whose submit sells it.
    /// </summary>
    [Fact]
    public void VehiclesTabListsAndSellsTheTractor()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
        EquipmentJobTests.VehiclePrefab("VEH_Tractor_S");
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("SpawnVehicle VEH_Tractor_S"));
        int start = Money;

        VehicleOverviewTableViewCell row = ViewTests.OptionsTab<VehicleOverviewViewController>("menu_button_vehicles").GetComponentsInChildren<VehicleOverviewTableViewCell>().Single();
        Assert.Equal(TSLocalization.GetTranslation(DataSheet.VehicleModel.GetById("VEH_Tractor_S").nameKey), Text(row, "textVehicleName"));
        Boot.Press("UISubmit");
        ViewTests.Top<VehicleSelectViewController>();
        Boot.Press("UISubmit");
        Assert.Empty(EquipmentManager.Instance.GetPlayerOwnedVehicles());
        Assert.True(Money > start);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
