/*
 * Drives the game's farmland, NPC field cycles, economy, weather, saving, brushes, pens, fuel
 * station, harvester and trailer through console commands and direct calls, each test first
 * loading the level in the game scene. The Field helper loads that level and returns the first
 * farm field, and Run executes a console line and fails the test if the console does not accept
 * it. Game time is moved on with Time_SkipHours, and Boot.Frames steps frames so frame-driven
 * updates run. Managers are read through their Instance after each load, and again after a reload.
 */
using System.Collections.Generic;
using FENRIREX;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The world's fields, farms and owners, and the economy's console jobs, on the level in the game scene.
/// </summary>
public class WorldTests
{
    /// <summary>
    /// The game scene with the level; its field, which its owner's cycle works when cycle is set.
    /// </summary>
    private static FarmField Field(string identifier = "Field_3", bool cycle = false)
    {
        // The field returned is the first the manager lists, so callers rely on the named field
        // sitting at index 0 of the loaded level.
        Level.Game(null, identifier, cycle);
        return FarmlandManager.Instance.FarmFields[0];
    }

    internal static void Run(string line)
    {
        // Asserting the result makes a mistyped command or argument fail the test at this call
        // rather than through a later, less clear assertion.
        Assert.True(CommandHandlers.Execute(line));
    }

    [Fact]
    public void FieldIsPloughedCultivatedSownAndHarvestedThroughTheFarmland()
    {
        FarmField field = Field();
        FarmlandManager farmland = FarmlandManager.Instance;
        Vector3 middle = new Vector3(80f, 0f, 80f);
        // The point (80, 0, 80) lies inside the field and (5, 0, 5) lies outside it. The area of
        // 400 checked below matches a 20 m by 20 m field.
        Assert.Same(field, farmland.GetFieldByPosition(middle));
        Assert.Null(farmland.GetFieldByPosition(new Vector3(5f, 0f, 5f)));
        Assert.Same(field, farmland.GetFarmField("Field_3"));
        Assert.Equal(400f, field.FieldAreaSize, 1);

        field.Plow();
        Assert.Equal(1f, field.PercentagePlowed, 2);
        field.Cultivate();
        Assert.Equal(1f, field.PercentageCultivated, 2);

        int sown = field.Sow(FieldCropType.Wheat);
        Assert.InRange(sown, 1000, 1600);
        Assert.Equal((uint)sown, field.CropCount(FieldCropType.Wheat));
        // Sowing uses up the ploughed state, so the plough share falls below 1 once crops are in.
        Assert.True(field.PercentagePlowed < 1f);
        // Sown without a field, a crop goes to the field painted under it, replacing a crop in its slot.
        int change = farmland.SowCrop(middle, FieldCropType.Barley);
        Assert.Equal(1u, field.CropCount(FieldCropType.Barley));
        Assert.Equal((uint)(sown + change), field.TotalCropsCount());

        // Wheat is harvestable 48 to 96 growth hours after sowing; an NPC field grows 3600 units an hour.
        field.Harvest(FieldCropType.Wheat);
        // Harvesting unripe wheat removes nothing, so this is the wheat left after the barley took
        // a slot. With change at 0 and 1200 sown, the expected count is 1199.
        Assert.Equal((uint)(sown + change - 1), field.CropCount(FieldCropType.Wheat));
        // Sixty hours falls inside the 48 to 96 hour window, so the next harvest removes all the
        // wheat but leaves the barley, which was not harvested.
        Run("Time_SkipHours 60");
        field.Harvest(FieldCropType.Wheat);
        Assert.Equal(0u, field.CropCount(FieldCropType.Wheat));
        Assert.Equal(1u, field.CropCount(FieldCropType.Barley));
        field.Clear();
        Assert.Equal(0u, field.TotalCropsCount());
    }

    [Fact]
    public void NpcFieldCycleGoesFromStateToState()
    {
        // Field_2 starts ploughed with barley next; the cheat makes a frame about 8 game minutes.
        FarmField field = Field("Field_2", true);
        Assert.True(field.IsFieldCycleIsRunning());
        Assert.Equal(FarmFieldCycleStatesTypes.Plow, field.fieldData.cycleStateType);
        Assert.Equal(1f, field.PercentagePlowed, 2);
        // The list is seeded with the starting state, and the loop appends only on a change. Five
        // entries therefore mean one full round from Plow back to Plow.
        List<FarmFieldCycleStatesTypes> states = new List<FarmFieldCycleStatesTypes> { FarmFieldCycleStatesTypes.Plow };
        uint crops = 0;
        Run("Time_CheatTimeScale 30000");
        try
        {
            Assert.True(Boot.Frames(3000, () =>
            {
                if (states[states.Count - 1] != field.fieldData.cycleStateType)
                {
                    states.Add(field.fieldData.cycleStateType);
                }
                // This keeps the peak crop count, because the crops are gone again by the time the
                // loop ends after the harvest.
                crops = System.Math.Max(crops, field.TotalCropsCount());
                return states.Count == 5;
            }));
        }
        finally
        {
            // The scale is reset in finally, so even a failed wait does not leave later tests
            // running at the cheat speed.
            Run("Time_CheatTimeScale 0");
        }
        Assert.Equal(new[] { FarmFieldCycleStatesTypes.Plow, FarmFieldCycleStatesTypes.Cultivate, FarmFieldCycleStatesTypes.Growth,
            FarmFieldCycleStatesTypes.Harvest, FarmFieldCycleStatesTypes.Plow }, states);
        Assert.True(crops > 1000);
        // After the harvest the cycle is back at Plow, with no crops, ploughed soil and no
        // cultivation left.
        Assert.Equal(0u, field.TotalCropsCount());
        Assert.Equal(FarmLandSoilState.Plowed, field.fieldData.cycleSoilState);
        Assert.Equal(0f, field.PercentageCultivated);
    }

    [Fact]
    public void FieldsGrowAndTheirSoilWearsDownHourly()
    {
        FarmField field = Field();
        // The watered share is taken before time passes, so the drop over the five hours can be
        // measured against it.
        double watered = field.fieldData.PercentageWatered;
        field.Sow(FieldCropType.Wheat);
        Run("Time_SkipHours 5");
        Assert.Equal(5d, field.fieldData.localTime);
        // Five hours at 3600 units an hour gives 18000 growth units.
        Assert.Equal(5 * 3600, field.GetGrowthUnits(5));
        Assert.True(field.fieldData.PercentageWatered < watered - 0.01);

        // A paused field neither ages nor wears down.
        field.PauseFieldCycle();
        Run("Time_SkipHours 5");
        // The local time stays at 5 although another five hours pass, which shows the paused field
        // did not age.
        Assert.Equal(5d, field.fieldData.localTime);
    }

    [Fact]
    public void MoneyLoanMarketAndClockRunFromTheConsole()
    {
        Level.Game();
        PlayerEconomyData money = PlayerEconomyManager.Instance.data;
        int start = money.GetMoneyAmount();
        int loan = money.loan;
        // The loan must be at least 1000 so that the repayment below can go through in full.
        Assert.True(loan >= 1000);
        Run("AddMoney 5000");
        Run("PayOfDebt 1000");
        // Adding 5000 and paying 1000 leaves a net gain of 4000, so a start of 20000 ends at
        // 24000.
        Assert.Equal(start + 4000, money.GetMoneyAmount());
        Assert.Equal(loan - 1000, money.loan);

        ProductInstance wheat = EconomyManager.Instance.tradingPosts.Find(t => t.data.identifier == "TP_GrainMill").productInstances.Find(p => p.data.identifier == "PROD_WHEAT");
        int usage = wheat.capacityUsage;
        Run("Sell TP_GrainMill PROD_WHEAT 1000");
        Assert.True(money.GetMoneyAmount() > start + 4000);
        // The sale pays the player and raises the mill's capacity usage for wheat.
        Assert.True(wheat.capacityUsage > usage);

        // Thirty game hours: the interest is charged hourly and the market trades.
        int beforeHours = money.GetMoneyAmount();
        int price = wheat.currentPrice;
        usage = wheat.capacityUsage;
        System.DateTime clock = TimeManager.Instance.DateTime;
        Run("Time_SkipHours 30");
        // Two frames let the frame-driven systems catch up after the skip. The clock check
        // therefore uses at least thirty hours, not exactly thirty.
        Boot.Frames(2);
        Assert.True(TimeManager.Instance.DateTime >= clock.AddHours(30));
        // Exactly thirty interest transactions, one for each skipped hour.
        Assert.Equal(30, money.transactions.FindAll(t => t.type == PlayerTransactionType.LoanInterest).Count);
        // Nothing earns money during the skip, so the interest alone lowers the balance.
        Assert.True(money.GetMoneyAmount() < beforeHours);
        // Market trading over those hours must move the wheat price or its usage.
        Assert.True(wheat.currentPrice != price || wheat.capacityUsage != usage);

        // The market tab has a row per trading post, whose price columns read its products' prices.
        MarketDataViewController market = ViewTests.OptionsTab<MarketDataViewController>("menu_button_market");
        Assert.Equal(EconomyManager.Instance.tradingPosts.Count, market.GetComponentsInChildren<MarketDataRow>().Length);
        // The product's index in the name list picks the text cell. If wheat were the third
        // product, the cell would be "TextMeshProUGUI 2".
        int column = EconomyManager.Instance.GetProductNames().IndexOf(wheat.data.productName);
        TradingPostInstance mill = EconomyManager.Instance.tradingPosts.Find(t => t.data.identifier == "TP_GrainMill");
        Assert.Equal(wheat.currentPrice.ToString(), mill.GetView().transform.Find("TextMeshProUGUI " + column).GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    /// <summary>
    /// The console command switches the weather to the state it names.
    /// </summary>
    [Fact]
    public void WeatherCommandSwitchesTheState()
    {
        Level.Game();
        // The forecast is only read once the weather manager reports it has finished loading,
        // waiting at most sixty frames.
        Assert.True(Boot.Frames(60, () => WeatherManager.Instance.isDoneLoading));
        WeatherForecast forecast = WeatherManager.Instance.weatherForecast;
        // The target state is chosen to differ from the current one, so the assertion shows a real
        // switch.
        string state = forecast.currentWeatherState.identifier == "WE_Storm" ? "WE_Clear" : "WE_Storm";
        Run("Weather_SetState " + state + " true");
        Assert.Equal(state, forecast.currentWeatherState.identifier);
    }

    [Fact]
    public void SaveAndLoadBringMoneyTimeMarketWeatherAndFieldsBack()
    {
        FarmField field = Field();
        Run("AddMoney 5000");
        // A large sale pushes wheat usage well above its starting level, which the reload check
        // below relies on.
        Run("Sell TP_GrainMill PROD_WHEAT 50000");
        field.Plow();
        field.Sow(FieldCropType.Wheat);
        Run("Time_SkipHours 30");
        Boot.Frames(1);
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        // Time is stopped before the snapshot is taken, so the values saved match the ones
        // recorded here.
        Run("Time_Progress false");
        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        long ticks = TimeManager.Instance.DateTime.Ticks;
        int usage = EconomyManager.Instance.tradingPosts[0].productInstances.Find(p => p.data.identifier == "PROD_WHEAT").capacityUsage;
        uint crops = field.TotalCropsCount();
        Run("Weather_SetState WE_Storm true");
        Assert.Equal("WE_Storm", WeatherManager.Instance.weatherForecast.currentWeatherState.identifier);
        string save = System.IO.Path.Combine(Application.persistentDataPath, "save0.farm");
        Run("SaveData");
        Boot.Frames(1);
        // The file is only checked once the save manager stops reporting that it is saving.
        Assert.True(Boot.Until(() => !SaveGameDataManager.Instance.IsSaving));
        Assert.True(System.IO.File.Exists(save));

        // The game loaded again from its slot.
        TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
        Assert.True(Boot.Until(Level.Started));
        // The field is fetched again from the reloaded manager rather than reusing the reference
        // held from before the reload.
        field = FarmlandManager.Instance.FarmFields[0];

        Assert.Equal(money, PlayerEconomyManager.Instance.data.GetMoneyAmount());
        // The loaded clock may differ from the saved one by at most one minute.
        Assert.InRange(TimeManager.Instance.DateTime.Ticks, ticks, ticks + System.TimeSpan.TicksPerMinute);
        // The market trades again from the first frame; a fresh market would start at 100000.
        Assert.InRange(EconomyManager.Instance.tradingPosts[0].productInstances.Find(p => p.data.identifier == "PROD_WHEAT").capacityUsage, usage - 20000, usage + 20000);
        // Requiring usage above 130000 keeps the window clear of a fresh market. With usage at
        // 135000 the window runs from 115000 to 155000, which excludes 100000.
        Assert.True(usage > 130000);
        Assert.Equal("Player_1", FarmGroupsManager.Instance.GetFarmGroup("Farm_1").OwnerId);
        Assert.True(Boot.Frames(60, () => WeatherManager.Instance.isDoneLoading));
        Assert.Equal("WE_Storm", WeatherManager.Instance.weatherForecast.currentWeatherState.identifier);
        // Thirty hours were skipped after sowing, so the field's own clock must come back at 30.
        Assert.Equal(30d, field.fieldData.localTime);
        Assert.Equal(crops, field.TotalCropsCount());
        // Sowing lowered the plough share a little, so only one decimal place is compared.
        Assert.Equal(1f, field.PercentagePlowed, 1);
    }

    [Fact]
    public void BrushDraggedOverTheFieldPloughsAStrip()
    {
        FarmField field = Field();
        GameObject plough = new GameObject("Plough");
        // The object stays inactive until its pivots, swatch and draw mode are set, so none of its
        // components run half-configured.
        plough.SetActive(false);
        plough.transform.position = new Vector3(80f, 0f, 68f);
        FarmlandLineBrush brush = plough.AddComponent<FarmlandLineBrush>();
        brush.Pivots = new FarmlandLineBrushPoint[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject pivot = new GameObject("Pivot");
            pivot.transform.SetParent(plough.transform);
            // Pivots at -2 and +2 on the local x axis give the brush a 4 m wide line.
            pivot.transform.localPosition = new Vector3(i == 0 ? -2f : 2f, 0f, 0f);
            brush.Pivots[i] = pivot.AddComponent<FarmlandLineBrushPoint>();
        }
        brush.Swatch = new RalvaBex.Swatch(Farmland.TILE_TEXTURE_INDEX_PLOWED);
        brush.DrawMode = Farmland.DrawMode.ProgressPlow;
        plough.SetActive(true);

        // The engine's physics would report the brush's trigger touching the farmland's collider.
        Collider ground = FarmlandManager.Instance.FarmlandRows[0].Tiles[0].gameObject.AddComponent<Collider>();
        ground.gameObject.tag = "Farmland";
        // The private trigger handler is invoked by reflection with the tagged collider, standing
        // in for the physics contact.
        typeof(FarmlandLineBrush).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(brush, new object[] { ground });
        Assert.True(brush.IsCollidingWithFarmland);

        // Driven across the whole field: a 4 m strip of the 20 m field.
        for (float z = 68f; z <= 92f; z += 0.5f)
        {
            plough.transform.position = new Vector3(80f, 0f, z);
            Boot.Frames(1);
        }
        // A 4 m strip of a 20 m wide field is 0.2 of it, and the range allows for the edges of the
        // brush.
        Assert.InRange(field.PercentagePlowed, 0.18f, 0.24f);
        // The plough draw mode leaves cultivation untouched.
        Assert.Equal(0f, field.PercentageCultivated);
    }

    [Fact]
    public void FieldCommandsForceNpcFieldsAndWorkPlayerFields()
    {
        FarmField field = Field("Field_3", true);
        // With the cycle on, Field_3 starts in the Cultivate state.
        Assert.Equal(FarmFieldCycleStatesTypes.Cultivate, field.fieldData.cycleStateType);
        Run("SowField 3 Wheat Sown");
        // The command's effect is only checked after two frames, once the cycle has moved the
        // field to Growth.
        Boot.Frames(2);
        Assert.Equal(FarmFieldCycleStatesTypes.Growth, field.fieldData.cycleStateType);
        Assert.True(field.CropCount(FieldCropType.Wheat) > 1000);

        // Given to the player (whose farm it must join), the field leaves its cycle. The cycle tells
        // a new sowing by its hour, so the second one comes an hour later.
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        Run("Time_SkipHours 1");
        Run("SowSetOwner 3 Barley Sown");
        Boot.Frames(2);
        Assert.True(field.IsFieldOwnedByPlayer);
        Assert.False(field.IsFieldCycleIsRunning());
        // The new sowing replaced the wheat entirely with barley.
        Assert.Equal(0u, field.CropCount(FieldCropType.Wheat));
        Assert.True(field.CropCount(FieldCropType.Barley) > 1000);
        Run("BarrenField 3");
        Assert.Equal(0f, field.PercentagePlowed);
        Run("PlowField 3");
        Assert.Equal(1f, field.PercentagePlowed, 2);
        // The log writer collects output from here on, so the checks below search everything
        // printed by the later commands.
        System.IO.StringWriter log = Boot.Log();
        Run("FieldPrintStats 3");
        Assert.Contains("Farmfield 3, plowed " + field.PercentagePlowed + " ", log.ToString());
        // The 20 m square is painted into 1683 of the tile's pixels; the sowing test clears and sows wheat.
        Run("AmountOfFieldPixels");
        Assert.Contains("Total amount of field pixels: 1683", log.ToString());
        Run("TestFieldsSowingPerformance");
        // The barley is cleared before the wheat is sown, so only wheat remains afterwards.
        Assert.True(field.CropCount(FieldCropType.Barley) == 0 && field.CropCount(FieldCropType.Wheat) > 1000);
        Assert.Contains("Field_3 sown with " + field.CropCount(FieldCropType.Wheat) + " crops", log.ToString());
    }

    [Fact]
    public void FarmPenEatsHourlyAndPaysItsProduceDaily()
    {
        Level.Game();
        FarmGroup farm = FarmGroupsManager.Instance.GetFarmGroup("Farm_1");
        PenObject pen = farm.GetPen("Pen_Cows");
        PenData cows = farm.GetPenData("Pen_Cows");
        // The pen's data is the same object the farm returns, so reading cows shows the pen's
        // changes directly.
        Assert.Same(cows, pen.GetPenData());
        // The farm has no pig pen, so the lookup returns null.
        Assert.Null(farm.GetPen("Pen_Pigs"));
        pen.AddAnimalsToPen(10);
        pen.AddFood(8000);
        pen.AddWater(10000);
        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();

        // A cow eats 4 and drinks 5 an hour and leaves 2 of manure; a day's produce is paid at midnight.
        Run("Time_SkipHours 24");
        // Ten cows over 24 hours eat 960, leaving 7040 of food. They drink 1200, leaving 8800 of
        // water, and leave 480 of manure.
        Assert.Equal(8000 - 4 * 10 * 24, cows.Food, 3);
        Assert.Equal(10000 - 5 * 10 * 24, cows.Water, 3);
        Assert.Equal(2 * 10 * 24, cows.Manure, 3);
        Assert.True(PlayerEconomyManager.Instance.data.GetMoneyAmount() > money);
    }

    [Fact]
    public void FarmTankIsBoughtFullAtTheFarmStation()
    {
        // The builder adds a player fuel station under the farm before the level starts.
        Level.Game(farm => SceneBuilders.Child<POIFuelStationPlayer>(farm));
        FarmGroup farm = FarmGroupsManager.Instance.GetFarmGroup("Farm_1");
        POIFuelStationPlayer station = farm.GetComponentInChildren<POIFuelStationPlayer>();
        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        station.PerformActionHandler();
        Assert.True(PlayerEconomyManager.Instance.data.GetMoneyAmount() < money);
        Assert.Single(PlayerEconomyManager.Instance.data.transactions.FindAll(t => t.type == PlayerTransactionType.FuelCost));
        station.PerformActionHandler();
        // A second action on the tank, now full, adds no further fuel cost transaction.
        Assert.Single(PlayerEconomyManager.Instance.data.transactions.FindAll(t => t.type == PlayerTransactionType.FuelCost));
    }

    [Fact]
    public void HarvesterReapsRipeCropsIntoItsTank()
    {
        // Wheat grown on a neighbour's field, which then becomes the player's, in dry weather.
        FarmField field = Field();
        field.Sow(FieldCropType.Wheat);
        Run("Time_SkipHours 60");
        Boot.Frames(1);
        Run("Weather_SetState WE_Clear true");
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        // The field can only pass to the player once the player owns the farm it belongs to.
        Assert.True(field.SetFieldOwnershipToPlayer());

        // The harvester's header is a crop interactor: a 4 m box under the attachment.
        GameObject header = SceneBuilders.Child<BoxCollider>(Level.Attachment("ATT_Harvester"), "Header").gameObject;
        header.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
        header.AddComponent<CropInteractor>().Interaction = FieldCropInteraction.Reap;
        Boot.Frames(2);
        uint wheat = field.CropCount(FieldCropType.Wheat);
        VehicleAttachment harvester = EquipmentManager.Instance.CreateAttachment("ATT_Harvester", new Vector3(80f, 0f, 80f), Quaternion.identity, true, false, false);
        CropInteractor interactor = harvester.GetComponentInChildren<CropInteractor>();
        // The created harvester must list the header's interactor among its crop interactors.
        Assert.Contains(interactor, harvester.cropInteractors);
        int reaped = 0;
        // Each reap event adds one, so the count can be matched against the field and the tank.
        interactor.OnReapCropEvent += crop => reaped++;
        Boot.Frames(2);

        Assert.InRange(reaped, 30, 100);
        Assert.Equal(wheat - (uint)reaped, field.CropCount(FieldCropType.Wheat));
        // Each reaped crop adds its storage amount to the tank. Fifty reaps add fifty times that
        // amount in litres of wheat.
        Assert.Equal(reaped * FieldCropType.Wheat.GetFarmStorageInfo().Amount, harvester.playerAttachmentData.storage.GetStorageLiter(FarmStorageType.Wheat), 3);
    }

    /// <summary>
    /// In the game scene, a hay bale entering a trailer's zone goes into its storage, as
    /// long as the trailer has room for a whole bale.
    /// </summary>
    [Fact]
    public void HayBaleEnteringATrailerGoesIntoItsStorage()
    {
        Level.Game();
        VehicleAttachment trailerPrefab = Level.Attachment("ATT_Trailer");
        // The bed zone on the trailer prefab is tied to that prefab, so spawned trailers carry a
        // linked zone.
        SceneBuilders.Set(SceneBuilders.Child<TrailerInteractableZone>(trailerPrefab, "Bed"), "connectedData", trailerPrefab);
        MoveableObject balePrefab = SceneBuilders.Prefab<MoveableObject>("Haybale");
        balePrefab.typeIdentifier = "mo_haybale";
        balePrefab.gameObject.AddComponent<Rigidbody>();
        balePrefab.gameObject.AddComponent<BoxCollider>();
        balePrefab.gameObject.AddComponent<Bale>();
        // Registering the prefab lets the manager create a bale from its type identifier.
        MoveableObjectManager.Instance.loadedPrefabs.Add(balePrefab);
        VehicleAttachment trailer = EquipmentManager.Instance.CreateAttachment("ATT_Trailer", new Vector3(80f, 0f, 80f), Quaternion.identity, true, false, false);
        Boot.Frames(2);

        // First pass: the empty trailer takes the whole bale, the bale object is removed, and the
        // storage reads HAY_LITERS. Adding 10000 then leaves too little room, so in the second
        // pass the bale stays and the storage remains at 10000 plus HAY_LITERS.
        foreach (double hay in new[] { Bale.HAY_LITERS, 10000 + Bale.HAY_LITERS })
        {
            Bale bale = MoveableObjectManager.Instance.CreateMoveableObject("mo_haybale", new Vector3(80f, 1f, 80f), Quaternion.identity).GetComponent<Bale>();
            // The helper raises the zone's trigger with the bale's collider, standing in for
            // physics.
            VehicleTests.Trigger(trailer.GetComponentInChildren<TrailerInteractableZone>(), bale.GetComponent<Collider>());
            Boot.Frames(2);
            Assert.Equal(hay == Bale.HAY_LITERS, bale == null);
            Assert.Equal(hay, trailer.playerAttachmentData.storage.GetStorageLiter(FarmStorageType.Hay));
            // Too full for another whole bale: the next one stays lying.
            trailer.playerAttachmentData.storage.AddStorageLiter(FarmStorageType.Hay, 10000);
        }
    }
}
