using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Economy jobs in the game scene with the level: the market's special deals and weekly sale item,
/// supplies bought through the supplies view, silo transfers, storage conversions and the finances.
/// </summary>
public class EconomyTests
{
    [Fact]
    public void SpecialDealOpensAndClosesAndAWeekPutsAnItemOnSale()
    {
        Level.Game();
        System.IO.StringWriter log = Boot.Log();
        EconomyManager economy = EconomyManager.Instance;
        ProductInstance wheat = economy.tradingPosts.Find(t => t.data.identifier == "TP_GrainMill").productInstances.Find(p => p.data.identifier == "PROD_WHEAT");
        // Stock below a fifth of capacity for six hours opens a deal at a price above the maximum.
        wheat.capacityUsage = 0;
        WorldTests.Run("Time_SkipHours 7");
        Boot.Frames(1);
        Assert.True(wheat.hasSpecialDeal);
        Assert.InRange(wheat.currentPrice, wheat.data.maxLiterPrice, wheat.data.maxSalePrice);
        Assert.Contains("Special Deal for: product_wheat at: tradingpost_grainmill", log.ToString());
        // Past its twelve hours (23:00), the deal has closed and the stock is refilled, which sets a low
        // price; every post is closed for the night until the morning.
        WorldTests.Run("Time_SkipHours 6");
        Boot.Frames(1);
        Assert.False(wheat.hasSpecialDeal);
        Assert.True(wheat.capacityUsage >= wheat.capacity * 0.9f);
        Assert.True(wheat.currentPrice < wheat.data.defaultLiterPrice);
        Assert.False(economy.isOpened);
        Assert.Contains("Market closed!", log.ToString());
        WorldTests.Run("Time_SkipHours 7");
        Boot.Frames(1);
        Assert.True(economy.isOpened);
        Assert.Contains("Market opened!", log.ToString());

        // Each new week puts one shop item on sale.
        int sales = log.ToString().Split(" for sale.").Length;
        WorldTests.Run("Time_SkipHours 168");
        Assert.Equal(sales + 1, log.ToString().Split(" for sale.").Length);
        Assert.Contains(economy.saleItem + " for sale.", log.ToString());
    }

    /// <summary>
    /// At a supplies shop the seeds category opens the supplies view, whose picker offers
    /// what the money pays for and whose submit buys the picked seeds into the player's farm.
    /// </summary>
    [Fact]
    public void SuppliesBoughtInTheShopFillTheFarmAndAreCharged()
    {
        Level.Game();
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        PlayerEconomyData money = PlayerEconomyManager.Instance.data;
        PlayerEconomyManager.Instance.PerformPurchase(money.GetMoneyAmount() - 1000, PlayerTransactionType.Other, false);
        int start = money.GetMoneyAmount();
        ViewTests.Shop("Supplies");
        Boot.Press("UISubmit");
        SuppliesPurchaseViewController supplies = ViewTests.Top<SuppliesPurchaseViewController>();
        PurchaseAmountValuePicker picker = supplies.GetComponentInChildren<PurchaseAmountValuePicker>();
        // The picker offers no more seeds than the money pays for.
        Assert.InRange(Mathf.CeilToInt(picker.maxValue * DataSheet.SettingsModel.GetById("shopprice_seeds").GetFloatValue()), start - 1, start);
        picker.CurrentValue = 1001;
        Assert.Equal("901", supplies.transform.Find("costText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Boot.Press("UISubmit");
        Assert.Equal(1001, FarmGroupsManager.Instance.GetPlayerFarmGroup().GetSuppliesData().seeds);
        Assert.Equal(start - 901, money.GetMoneyAmount());
        Assert.Equal(-901, money.transactions.FindLast(t => t.type == PlayerTransactionType.FarmingMaterials).price);
    }

    /// <summary>
    /// The seeder hitched to the driven tractor stands in the farm's seed zone; interact
    /// opens the silo view over the farm's seeds, whose accept moves them into the seeder and the
    /// HUD's storage indicator.
    /// </summary>
    [Fact]
    public void SiloViewMovesFarmSeedsIntoASeeder()
    {
        Collider seedZone = null;
        Level.Game(farm =>
        {
            InteractableZone zone = SceneBuilders.Set(SceneBuilders.Child<InteractableZone>(farm, "Seeds"), "zoneType", ZoneType.WithdrawSeed);
            SceneBuilders.Set(zone, "connectedData", farm);
            seedZone = zone.gameObject.AddComponent<BoxCollider>();
        });
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        FarmGroup farm = FarmGroupsManager.Instance.GetPlayerFarmGroup();
        SuppliesData supplies = farm.GetSuppliesData();
        supplies.seeds = 400;
        farm.SetSuppliesData(supplies);
        Level.Tractor();
        VehicleAttachment prefab = Level.Attachment("ATT_Seeder");
        InteractableZoneCollider zones = SceneBuilders.Child<InteractableZoneCollider>(prefab, "Zones");
        zones.interactingZoneTypes.Add(ZoneType.WithdrawSeed);
        SceneBuilders.Set(prefab, "zoneCollider", zones);
        SeedChoserAttachmentAction chooser = prefab.gameObject.AddComponent<SeedChoserAttachmentAction>();
        (chooser.sowerCollection = prefab.gameObject.AddComponent<SowerCollection>()).vehicleAttachment = prefab;
        chooser.extraObjects = new GameObject[0];
        SceneBuilders.Set(prefab, "actions", new BaseVehicleAttachmentAction[] { SceneBuilders.Set(chooser, "extraParticleEmitters", new ParticleSystem[0]) });
        PlayerVehicle tractor = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", new Vector3(20f, 0f, 20f), Quaternion.identity, true, false, false, true);
        VehicleAttachment seeder = EquipmentManager.Instance.CreateAttachment("ATT_Seeder", new Vector3(20f, 0.5f, 17f), Quaternion.identity, true, false, false);
        Boot.Frames(2);
        Boot.Interact(tractor.InteractableObject);
        VehicleTests.Hitch(tractor, seeder);
        VehicleTests.Trigger(seeder.GetComponentInChildren<InteractableZoneCollider>(), seedZone);
        Rewired.ReInput.players.GetPlayer(0).SetButton("GMInteract", true);
        Boot.Frames(1);
        Rewired.ReInput.players.GetPlayer(0).SetButton("GMInteract", false);
        SiloViewController silo = null;
        Assert.True(Boot.Frames(60, () => (silo = Object.FindObjectOfType<SiloViewController>()) != null && !silo.NavigationController.IsInTransition));

        silo.GetComponentInChildren<StorageAmountValuePicker>().CurrentValue = 300;
        silo.transform.Find("Accept").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(300d, seeder.playerAttachmentData.storage.GetStorageLiter(FarmStorageType.Seeds));
        Assert.Equal(100, farm.GetSuppliesData().seeds);
        Assert.Equal("300", Object.FindObjectOfType<AttachmentStorageIndicator>().transform.Find("storageAmount").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void HarvesterConvertsWheatIntoStraw()
    {
        Assert.True(Boot.Scene("MainMenu", 300, () => SceneInitializer.AllCompleted));
        StorageConversionInfo_Equipment conversion = Assert.Single(DataSheet.StorageConversionModel.GetVehicleStorageConversions("VEH_Harvester"));
        Assert.Equal(FarmStorageType.Wheat, conversion.fromStorageType);
        Assert.Equal(FarmStorageType.Straw, conversion.toStorageType);
        Assert.Equal(0.3, conversion.ratio);
        Assert.Empty(DataSheet.StorageConversionModel.GetVehicleStorageConversions("VEH_Tractor_S"));
        Assert.Null(DataSheet.StorageConversionModel.GetById("VEH_Tractor_S"));
    }

    /// <summary>
    /// The finance tab of the game scene's options: X borrows a step (its popup confirmed) and Y
    /// repays it; past the loan ceiling nothing more is lent, and the ledger keeps a week.
    /// </summary>
    [Fact]
    public void FinanceViewBorrowsAndRepaysAndKeepsAWeekOfLedger()
    {
        Level.Game();
        FinanceViewController finance = ViewTests.OptionsTab<FinanceViewController>("menu_button_finances");
        PlayerEconomyManager economy = PlayerEconomyManager.Instance;
        int money = economy.data.GetMoneyAmount();
        int loan = economy.data.loan;
        Boot.Press("UI_X");
        Assert.Equal(money + 10000, economy.data.GetMoneyAmount());
        Assert.Equal(loan + 10000, economy.data.loan);
        Assert.Equal(UnitsUtil.CurrencyToString(loan + 10000), finance.transform.Find("FinanceViewMiscellaneous/loanPriceText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(finance.transform.Find("FinanceViewMiscellaneous/repayButtonContainer").gameObject.activeSelf);
        Assert.Equal(10000, economy.GetFinanceViewCellData().Find(c => c.expenseType == "finances_category_other").expenses[6]);
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(0);
        Assert.True(Boot.Frames(60, () => !TSPopup.IsShowingPopup()));
        Boot.Press("UI_Y");
        Assert.Equal(money, economy.data.GetMoneyAmount());
        Assert.Equal(loan, economy.data.loan);

        economy.data.loan = 10000000;
        finance.Borrow();
        Assert.Equal(money, economy.data.GetMoneyAmount());
        WorldTests.Run("Time_SkipHours 168");
        Assert.DoesNotContain(economy.GetPlayerTransactions(), t => t.type == PlayerTransactionType.Other);
    }
}
