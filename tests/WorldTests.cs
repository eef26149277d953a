using System.Collections.Generic;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The world's fields, farms and owners on a small level each test builds, as a level scene holds
/// them: one terrain tile with its 4x4 crop chunks, a 20 m square field painted into it, and the
/// farmland, farm, owner and time managers over the data sheet and the save system.
/// </summary>
public class WorldTests
{
    private const float FieldSize = 20f;

    private static GameObject root;

    private static T Child<T>(string name = null) where T : Component
    {
        GameObject gameObject = new GameObject(name ?? typeof(T).Name);
        gameObject.transform.SetParent(root.transform);
        return gameObject.AddComponent<T>();
    }

    private static T Manager<T>(SceneInitializer initializer) where T : Component
    {
        return SceneBuilders.Set(Child<T>(), "sceneInitializer", initializer);
    }

    /// <summary>
    /// The managers that outlive the game scene: data sheet, save system, platform service, play
    /// settings and the general console commands.
    /// </summary>
    private static void Managers()
    {
        root = new GameObject("Managers");
        root.SetActive(false);
        Child<TSSceneManager>();
        SceneInitializer initializer = Child<SceneInitializer>();
        Manager<SaveGameDataManager>(initializer);
        Manager<ZENTAVIOManager>(initializer);
        Manager<SaveFileInformationManager>(initializer);
        Manager<PlaySettingsManager>(initializer);
        Child<ConsoleCommandsGeneral>();
        root.SetActive(true);
        Assert.True(Boot.Frames(120, () => SceneInitializer.AllCompleted));
    }

    /// <summary>
    /// Builds and wakes the level, paints the field's index into the tile and runs frames until the
    /// field has its data.
    /// </summary>
    private static FarmField Level(string fieldIdentifier, bool cycle, bool economy = false, bool load = false)
    {
        if (!load)
        {
            Boot.Reset();
            Managers();
        }
        root = new GameObject("Level");
        root.SetActive(false);
        SceneInitializer initializer = Child<SceneInitializer>();
        Manager<TimeManager>(initializer);
        Manager<FarmOwnersManager>(initializer);

        Terrain terrain = Child<Terrain>("Farmland");
        terrain.terrainData = new TerrainData();
        Farmland tile = terrain.gameObject.AddComponent<Farmland>();
        tile.CropChunkRows = new Farmland.CropChunkList[4];
        for (int m = 0; m < 4; m++)
        {
            tile.CropChunkRows[m] = new Farmland.CropChunkList { Chunks = new CropChunk[4] };
            for (int n = 0; n < 4; n++)
            {
                GameObject chunk = new GameObject("CropChunk");
                chunk.transform.SetParent(tile.transform);
                chunk.transform.localPosition = new Vector3(n * CropChunk.CHUNK_SIZE, 0f, m * CropChunk.CHUNK_SIZE);
                chunk.AddComponent<MeshFilter>();
                chunk.AddComponent<MeshRenderer>();
                tile.CropChunkRows[m].Chunks[n] = chunk.AddComponent<CropChunk>();
            }
        }

        // The outline is made and measured before the field wakes, as in a loaded level.
        GameObject outline = new GameObject("Polygon");
        outline.SetActive(false);
        outline.transform.position = new Vector3(70f, 0f, 70f);
        foreach (Vector3 corner in new[] { Vector3.zero, new Vector3(0f, 0f, FieldSize), new Vector3(FieldSize, 0f, FieldSize), new Vector3(FieldSize, 0f, 0f) })
        {
            GameObject vertex = new GameObject("Vertex");
            vertex.transform.SetParent(outline.transform);
            vertex.transform.localPosition = corner;
            vertex.AddComponent<PolygonVertex>();
        }
        outline.AddComponent<MeshFilter>();
        Polygon polygon = outline.AddComponent<Polygon>();
        outline.SetActive(true);

        FarmField field = Child<FarmField>(fieldIdentifier);
        field.fieldIdentifier = fieldIdentifier;
        if (cycle)
        {
            field.gameObject.AddComponent<FarmFieldCycleStates>();
        }
        outline.transform.SetParent(field.transform);

        FarmlandManager farmland = Manager<FarmlandManager>(initializer);
        farmland.FarmlandRows = new[] { new FarmlandRow { Tiles = new[] { tile } } };
        farmland.FarmFields.Add(field);
        FarmGroupsManager farmGroups = Manager<FarmGroupsManager>(initializer);
        farmGroups.farmGroups.Add(Child<FarmGroup>());
        if (economy)
        {
            Manager<PlayerGroupManager>(initializer);
            Child<PlayerGroup>().playerMovement = Child<PlayerMovement>();
            Manager<PlayerEconomyManager>(initializer);
            Manager<EconomyManager>(initializer);
            Child<ConsoleCommandsIngame>();
        }
        root.SetActive(true);

        farmland.MeshGlobal(polygon.Mesh, polygon.transform.localToWorldMatrix, Matrix4x4.identity, new RalvaBex.Swatch(field.fieldIndex), Farmland.DrawMode.FieldIndex, Farmland.MatrixMode.None);
        SceneBuilders.Set(field, "dataPointCount", farmland.CalulateHowManyTerrainPixelsAreInTheFields());
        Assert.True(Boot.Frames(60, () => field.fieldData != null && SceneInitializer.AllCompleted));
        return field;
    }

    private static void Run(string line)
    {
        Assert.True(CommandHandlers.Execute(line));
    }

    [Fact]
    public void FieldIsPloughedCultivatedSownAndHarvestedThroughTheFarmland()
    {
        FarmField field = Level("Field_3", false);
        FarmlandManager farmland = FarmlandManager.Instance;
        Vector3 middle = new Vector3(80f, 0f, 80f);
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
        Assert.True(field.PercentagePlowed < 1f);
        // Sown without a field, a crop goes to the field painted under it, replacing a crop in its slot.
        int change = farmland.SowCrop(middle, FieldCropType.Barley);
        Assert.Equal(1u, field.CropCount(FieldCropType.Barley));
        Assert.Equal((uint)(sown + change), field.TotalCropsCount());

        // Wheat is harvestable 48 to 96 growth hours after sowing; an NPC field grows 3600 units an hour.
        field.Harvest(FieldCropType.Wheat);
        Assert.Equal((uint)(sown + change - 1), field.CropCount(FieldCropType.Wheat));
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
        FarmField field = Level("Field_2", true);
        Assert.True(field.IsFieldCycleIsRunning());
        Assert.Equal(FarmFieldCycleStatesTypes.Plow, field.fieldData.cycleStateType);
        Assert.Equal(1f, field.PercentagePlowed, 2);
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
                crops = System.Math.Max(crops, field.TotalCropsCount());
                return states.Count == 5;
            }));
        }
        finally
        {
            Run("Time_CheatTimeScale 0");
        }
        Assert.Equal(new[] { FarmFieldCycleStatesTypes.Plow, FarmFieldCycleStatesTypes.Cultivate, FarmFieldCycleStatesTypes.Growth,
            FarmFieldCycleStatesTypes.Harvest, FarmFieldCycleStatesTypes.Plow }, states);
        Assert.True(crops > 1000);
        Assert.Equal(0u, field.TotalCropsCount());
        Assert.Equal(FarmLandSoilState.Plowed, field.fieldData.cycleSoilState);
        Assert.Equal(0f, field.PercentageCultivated);
    }

    [Fact]
    public void FieldsGrowAndTheirSoilWearsDownHourly()
    {
        FarmField field = Level("Field_3", false);
        double watered = field.fieldData.PercentageWatered;
        field.Sow(FieldCropType.Wheat);
        Run("Time_SkipHours 5");
        Assert.Equal(5d, field.fieldData.localTime);
        Assert.Equal(5 * 3600, field.GetGrowthUnits(5));
        Assert.True(field.fieldData.PercentageWatered < watered - 0.01);

        // A paused field neither ages nor wears down.
        field.PauseFieldCycle();
        Run("Time_SkipHours 5");
        Assert.Equal(5d, field.fieldData.localTime);
    }

    [Fact]
    public void FarmKeepsItsStorageSuppliesAndOwner()
    {
        FarmField field = Level("Field_3", false);
        FarmGroupsManager farms = FarmGroupsManager.Instance;
        FarmGroup farm = farms.GetFarmGroup("Farm_1");
        Assert.Equal("Owner_1", farm.OwnerId);
        Assert.False(farms.DoesPlayerOwnAFarm());
        Assert.False(field.SetFieldOwnershipToPlayer());

        farms.SetFarmGroupOwner("Farm_1", "Player_1");
        Assert.Same(farm, farms.GetPlayerFarmGroup());
        Assert.Equal(new List<FarmField> { field }, farm.GetFarmFields());

        // Supplies are a copy: a change counts once it is handed back.
        SuppliesData supplies = farm.GetSuppliesData();
        Assert.Equal(10000, supplies.maxSeeds);
        supplies.seeds += 400;
        Assert.Equal(0, farm.GetSuppliesData().seeds);
        farm.SetSuppliesData(supplies);
        Assert.Equal(400, farm.GetSuppliesData().seeds);

        FarmStorage silo = farm.GetFarmDataStorage();
        Assert.Equal(0d, silo.AddStorageLiter(FarmStorageType.Wheat, 1500));
        Assert.True(silo.TryRemoveStorageLiter(FarmStorageType.Wheat, 500));
        Assert.Equal(1000d, farms.GetPlayerFarmGroup().GetFarmDataStorage().GetStorageLiter(FarmStorageType.Wheat));

        Assert.True(field.SetFieldOwnershipToPlayer());
        Assert.True(field.IsFieldOwnedByPlayer);
    }

    [Fact]
    public void MoneyLoanMarketAndClockRunFromTheConsole()
    {
        Level("Field_3", false, true);
        PlayerEconomyData money = PlayerEconomyManager.Instance.data;
        int start = money.GetMoneyAmount();
        int loan = money.loan;
        Assert.True(loan >= 1000);
        Run("AddMoney 5000");
        Run("PayOfDebt 1000");
        Assert.Equal(start + 4000, money.GetMoneyAmount());
        Assert.Equal(loan - 1000, money.loan);

        ProductInstance wheat = EconomyManager.Instance.tradingPosts.Find(t => t.data.identifier == "TP_GrainMill").productInstances.Find(p => p.data.identifier == "PROD_WHEAT");
        int usage = wheat.capacityUsage;
        Run("Sell TP_GrainMill PROD_WHEAT 1000");
        Assert.True(money.GetMoneyAmount() > start + 4000);
        Assert.True(wheat.capacityUsage > usage);

        // Thirty game hours: the interest is charged hourly and the market trades.
        int beforeHours = money.GetMoneyAmount();
        int price = wheat.currentPrice;
        usage = wheat.capacityUsage;
        System.DateTime clock = TimeManager.Instance.DateTime;
        Run("Time_SkipHours 30");
        Boot.Frames(2);
        Assert.True(TimeManager.Instance.DateTime >= clock.AddHours(30));
        Assert.Equal(30, money.transactions.FindAll(t => t.type == PlayerTransactionType.LoanInterest).Count);
        Assert.True(money.GetMoneyAmount() < beforeHours);
        Assert.True(wheat.currentPrice != price || wheat.capacityUsage != usage);
    }
}
