using System.IO;
using System.Linq;
using FENRIREX;
using Rewired;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipment, the player, the map and jobs on a small level each test builds as a level scene
/// holds them: the game's managers over the data sheet and the save system, a player, a shop yard
/// with one spawn point, and equipment prefabs.
/// </summary>
public class EquipmentJobTests
{
    private static GameObject root;
    private static EquipmentManager equipment;
    private static TSStandardPopupViewHandler popups;
    private static StringWriter levelLog;
    private static SceneInitializer initializer;

    private static T Child<T>(string name = null, GameObject parent = null) where T : Component
    {
        GameObject gameObject = new GameObject(name ?? typeof(T).Name);
        gameObject.transform.SetParent((parent ?? root).transform);
        return gameObject.AddComponent<T>();
    }

    private static T Manager<T>() where T : Component
    {
        return SceneBuilders.Set(Child<T>(), "sceneInitializer", initializer);
    }

    /// <summary>
    /// The managers that outlive the level: data sheet, input, save system, platform service, play
    /// settings, the general console commands and the popup view.
    /// </summary>
    private static void Managers()
    {
        root = new GameObject("Managers");
        root.SetActive(false);
        Child<TSSceneManager>();
        Child<TSInput.TSInputManager>();
        initializer = Child<SceneInitializer>();
        Manager<SaveGameDataManager>();
        Manager<ZENTAVIOManager>();
        Manager<SaveFileInformationManager>();
        Manager<PlaySettingsManager>();
        Child<ConsoleCommandsGeneral>();
        popups = SceneBuilders.Set(Child<TSStandardPopupViewHandler>("Popups"), "view", Child<TSPopupStandardView>("Popup view"));
        root.SetActive(true);
    }

    /// <summary>
    /// Builds and wakes the level (after the managers, unless it is loaded again) and runs frames
    /// until every manager has loaded its data. Equipment prefabs are given before it wakes.
    /// </summary>
    internal static StringWriter Level(bool jobs = false, bool reload = false, params string[] prefabs)
    {
        if (!reload)
        {
            Boot.Reset();
            levelLog = Boot.Log();
            Managers();
        }
        root = new GameObject("Level");
        root.SetActive(false);
        initializer = Child<SceneInitializer>();
        Manager<TimeManager>();
        Manager<PlayerEconomyManager>();
        equipment = Manager<EquipmentManager>();
        foreach (string identifier in prefabs)
        {
            if (identifier.StartsWith("ATT_"))
                AttachmentPrefab(identifier);
            else
                VehiclePrefab(identifier);
        }
        Manager<PlayerGroupManager>();
        Child<MapManager>();
        Child<GameWorldManager>();

        EquipmentSpawnPointManager spawnPoints = Child<EquipmentSpawnPointManager>();
        spawnPoints.shopSpawnPoints = Child<EquipmentSpawnPointHolder>("Shop yard");
        EquipmentSpawnPoint point = Child<EquipmentSpawnPoint>("Spot", spawnPoints.shopSpawnPoints.gameObject);
        point.gameObject.AddComponent<BoxCollider>();
        point.transform.position = new Vector3(50f, 0f, 50f);

        PlayerGroup player = Child<PlayerGroup>("Player");
        player.playerMovement = Child<PlayerMovement>("Body", player.gameObject);
        player.playerMovement.gameObject.AddComponent<CharacterController>();
        player.playerInputHandler = player.playerMovement.gameObject.AddComponent<PlayerInputHandler>();
        player.playerStamina = Child<PlayerStamina>("Stamina", player.gameObject);
        player.currentCamera = Child<Camera>("Camera", player.gameObject);
        player.playerCamera = Child<PlayerCamera>("Head", player.playerMovement.gameObject);
        POIStamina bed = Child<POIStamina>("Bed");
        bed.transform.position = new Vector3(10f, 0f, 10f);
        bed.interactableObject = Child<InteractableObject>("Interact", bed.gameObject);

        if (jobs)
        {
            JobsLevel(player);
        }

        root.SetActive(true);
        if (jobs)
        {
            Farmland tile = FarmlandManager.Instance.FarmlandRows[0].Tiles[0];
            FarmField field = FarmlandManager.Instance.FarmFields[0];
            Polygon polygon = field.GetComponentInChildren<Polygon>();
            FarmlandManager.Instance.MeshGlobal(polygon.Mesh, polygon.transform.localToWorldMatrix, Matrix4x4.identity, new RalvaBex.Swatch(field.fieldIndex), Farmland.DrawMode.FieldIndex, Farmland.MatrixMode.None);
            SceneBuilders.Set(field, "dataPointCount", FarmlandManager.Instance.CalulateHowManyTerrainPixelsAreInTheFields());
        }
        Assert.True(Boot.Frames(300, () => SceneInitializer.AllCompleted && PlayerGroupManager.PlayerGroup.PlayerData != null));
        return levelLog;
    }

    /// <summary>
    /// What jobs need: the platform service and the owners, a terrain tile with Field_3 (20 m square
    /// at 70,70, worked by its owner's cycle), Farm_1 (a 40 m square around the origin with its
    /// marker and spawn rows), the job designs of the data files and the in-game console.
    /// </summary>
    private static void JobsLevel(PlayerGroup player)
    {
        Manager<FarmOwnersManager>();
        Child<ConsoleCommandsIngame>();
        player.vehicleCamera = Child<VehicleCamera>("Vehicle camera", player.gameObject);
        player.vehicleCamera.owner = player;
        SceneBuilders.Set(player.vehicleCamera, "rotationPoint", Child<Transform>("Rotation point", player.vehicleCamera.gameObject));

        Terrain terrain = Child<Terrain>("Farmland");
        terrain.terrainData = new TerrainData();
        Farmland tile = terrain.gameObject.AddComponent<Farmland>();
        tile.CropChunkRows = new Farmland.CropChunkList[4];
        for (int m = 0; m < 4; m++)
        {
            tile.CropChunkRows[m] = new Farmland.CropChunkList { Chunks = new CropChunk[4] };
            for (int n = 0; n < 4; n++)
            {
                CropChunk chunk = Child<CropChunk>("CropChunk", tile.gameObject);
                chunk.transform.localPosition = new Vector3(n * CropChunk.CHUNK_SIZE, 0f, m * CropChunk.CHUNK_SIZE);
                chunk.gameObject.AddComponent<MeshFilter>();
                chunk.gameObject.AddComponent<MeshRenderer>();
                tile.CropChunkRows[m].Chunks[n] = chunk;
            }
        }
        GameObject outline = new GameObject("Polygon");
        outline.SetActive(false);
        outline.transform.position = new Vector3(70f, 0f, 70f);
        foreach (Vector3 corner in new[] { Vector3.zero, new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f), new Vector3(20f, 0f, 0f) })
        {
            Child<PolygonVertex>("Vertex", outline).transform.localPosition = corner;
        }
        outline.AddComponent<MeshFilter>();
        outline.AddComponent<Polygon>();
        outline.SetActive(true);
        FarmField field = Child<FarmField>("Field_3");
        field.fieldIdentifier = "Field_3";
        field.mapMarker = Child<MapMarker>("Field marker", field.gameObject);
        field.gameObject.AddComponent<FarmFieldCycleStates>();
        outline.transform.SetParent(field.transform);
        FarmlandManager farmland = Manager<FarmlandManager>();
        farmland.FarmlandRows = new[] { new FarmlandRow { Tiles = new[] { tile } } };
        farmland.FarmFields.Add(field);

        FarmGroup farm = Child<FarmGroup>("Farm_1");
        BoxCollider area = Child<BoxCollider>("Area", farm.gameObject);
        area.size = new Vector3(40f, 10f, 40f);
        farm.farmColliderArea = area;
        farm.farmMarker = Child<MapMarker>("Farm marker", farm.gameObject);
        farm.vehicleSpawnPointsHolder = Child<EquipmentSpawnPointHolder>("Vehicle row", farm.gameObject);
        Child<EquipmentSpawnPoint>("Spot", farm.vehicleSpawnPointsHolder.gameObject).gameObject.AddComponent<BoxCollider>();
        farm.attachmentsSpawnPointsHolder = Child<EquipmentSpawnPointHolder>("Attachment row", farm.gameObject);
        Child<EquipmentSpawnPoint>("Spot", farm.attachmentsSpawnPointsHolder.gameObject).gameObject.AddComponent<BoxCollider>();
        Manager<FarmGroupsManager>().farmGroups.Add(farm);

        Manager<JobsManager>().jobDesignCollection = Resources.Load<JobDesignCollection>("Jobs/JobDesignCollection");
    }

    internal static PlayerVehicle VehiclePrefab(string identifier)
    {
        PlayerVehicle vehicle = SceneBuilders.Prefab<PlayerVehicle>(identifier);
        vehicle.typeIdentifier = identifier;
        vehicle.wheels = new WheelController[0];
        VehicleLights lights = vehicle.gameObject.AddComponent<VehicleLights>();
        SceneBuilders.Set(lights, "headLights", new GameObject[0]);
        SceneBuilders.Set(lights, "backLights", new GameObject[0]);
        vehicle.vehicleRB = Child<Rigidbody>("Vehicle RB", vehicle.gameObject);
        SceneBuilders.Set(vehicle, "centerOfMass", vehicle.vehicleRB.transform);
        vehicle.cameraPivot = vehicle.vehicleRB.transform;
        SceneBuilders.Set(vehicle, "IgnoreSleep", new System.Collections.Generic.List<Rigidbody>());
        SceneBuilders.Set(vehicle, "interactableObject", Child<InteractableObject>("Interact", vehicle.gameObject));
        (EquipmentManager.Exists ? EquipmentManager.Instance : equipment).loadedVehiclePrefabs.Add(vehicle);
        return vehicle;
    }

    internal static VehicleAttachment AttachmentPrefab(string identifier)
    {
        VehicleAttachment attachment = SceneBuilders.Prefab<VehicleAttachment>(identifier);
        attachment.AttachmentIdentifier = identifier;
        attachment.Container = Child<Rigidbody>("Container", attachment.gameObject).transform;
        (EquipmentManager.Exists ? EquipmentManager.Instance : equipment).loadedAttachmentPrefabs.Add(attachment);
        return attachment;
    }

    private static Transform ShopSpot => EquipmentSpawnPointManager.Instance.GetShopSpawnPointHolder().GetEmptySpawnPoint().transform;

    private static int Money => PlayerEconomyManager.Instance.data.GetMoneyAmount();

    private static int Paid(PlayerTransactionType type)
    {
        return PlayerEconomyManager.Instance.data.transactions.FindAll(i => i.type == type).ConvertAll(i => i.price).Sum();
    }

    [Fact]
    public void RentAndSellEquipment()
    {
        StringWriter log = Level();
        VehiclePrefab("VEH_Tractor_S");
        VehiclePrefab("VEH_Tractor_L");
        int start = Money;

        // A tractor the player owns, with a front loader, at a free spot of the yard; one rented.
        PlayerVehicle bought = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, true, false, true, true);
        PlayerVehicle rented = EquipmentManager.Instance.RentVehicle("VEH_Tractor_L", ShopSpot, false);
        Boot.Frames(2);
        Assert.Equal(new Vector3(50f, 0.2f, 50f), bought.transform.position);
        Assert.True(bought.PlayerVehicleData.hasFrontLoader);
        Assert.Equal(200, bought.PlayerVehicleData.currentFuel);
        Assert.True(rented.PlayerVehicleData.isRented);
        Assert.Equal(start - 300, Money);
        Assert.Equal(2, EquipmentManager.Instance.GetPlayerOwnedVehicles().Count);
        Assert.Same(bought, EquipmentManager.Instance.GetVehicleByGuid(bought.GetGUID()));

        // Each game hour costs the rent of rented and the maintenance of owned equipment.
        Run("Time_SkipHours 2");
        Assert.Equal(-3 * 300, Paid(PlayerTransactionType.EquipmentRent));
        Assert.Equal(-2 * DataSheet.VehicleModel.GetMaintenanceCost("VEH_Tractor_S", 2f), Paid(PlayerTransactionType.EquipmentMaintenance));
        start = Money + 300;

        // A new vehicle sells at the first depreciation band; rented ones go back for nothing.
        int price = EquipmentManager.Instance.GetEquipmentSellPrice(bought);
        Assert.Equal(Mathf.FloorToInt(DataSheet.EquipmentDepreciationModel.GetByHours(0).selling * 45000), price);
        Assert.Equal(0, EquipmentManager.Instance.GetEquipmentSellPrice(rented));

        // Refused while a worker uses it.
        bought.PlayerVehicleData.isInUseByWorker = true;
        Assert.False(EquipmentManager.Instance.SellEquipment(bought));
        bought.PlayerVehicleData.isInUseByWorker = false;
        Assert.True(EquipmentManager.Instance.SellEquipment(bought));
        Assert.Equal(start - 300 + price, Money);
        Assert.Null(EquipmentManager.Instance.GetVehicleByGuid(bought.GetGUID()));
        Assert.Single(EquipmentManager.Instance.GetCellData());

        // No money, no rent.
        PlayerEconomyManager.Instance.PerformPurchase(Money, PlayerTransactionType.Other);
        Assert.Null(EquipmentManager.Instance.RentVehicle("VEH_Tractor_S", ShopSpot, false));
        // The bare prefab lacks lights and wheels, which its own scripts complain about.
        Assert.DoesNotContain("at EquipmentManager", log.ToString());
    }

    /// <summary>
    /// Job 15 in the game scene: at the equipment shop the player picks the first category and its
    /// first item, a paint that costs extra and the first engine upgrade, and buys it.
    /// </summary>
    [Fact]
    public void ShopSellsATractorWithItsPaintAndEngineUpgrade()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
        VehiclePrefab("VEH_Tractor_S");
        GameObject yard = new GameObject("Shop yard");
        yard.SetActive(false);
        SceneBuilders.Child<EquipmentSpawnPoint>(yard.transform).gameObject.AddComponent<BoxCollider>();
        EquipmentSpawnPointManager.Instance.shopSpawnPoints = yard.AddComponent<EquipmentSpawnPointHolder>();
        yard.SetActive(true);
        int start = Money;

        // The shop's tab in the options: categories, their items and an item's upgrade view.
        ViewTests.Shop("Equipment");
        Press("UISubmit");
        ViewTests.Top<ShopCategoryItemsViewController>();
        Press("UISubmit");
        ShopItemUpgradeViewController upgrade = ViewTests.Top<ShopItemUpgradeViewController>();
        upgrade.GetComponentsInChildren<ColorOption>()[1].OnButtonClick();
        UpgradeSelectTab engine = upgrade.GetComponentsInChildren<UpgradeSelectTab>().First(t => t.name == "Engine");
        ((Button)typeof(OptionsPicker<PriceOption>).GetField("rightButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(engine)).onClick.Invoke();
        upgrade.buyButton.onClick.Invoke();
        Boot.Frames(2);

        PlayerVehicle bought = EquipmentManager.Instance.GetPlayerOwnedVehicles().Single();
        Assert.Equal("VEH_Tractor_S", bought.typeIdentifier);
        Assert.Equal(start - 45000 - 1000 - 2000, Money);
        Assert.Equal(DataSheet.VehicleModel.GetById("VEH_Tractor_S").GetPossibleColors()[1], bought.GetPaintColor());
        Assert.Equal(150, bought.PlayerVehicleData.additionalHP);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void StaminaRunsOutAndTheSleepFillsItAgain()
    {
        StringWriter log = Level();
        PlayerGroup player = PlayerGroupManager.PlayerGroup;
        PlayerStamina stamina = player.playerStamina;

        // Paused (a tutorial): no depletion.
        stamina.PauseStaminaDepletion();
        float paused = stamina.GetCurrentStaminaPercentage();
        Boot.Frames(60);
        Assert.Equal(paused, stamina.GetCurrentStaminaPercentage());

        // A full bar lasts the difficulty's depletion time (Normal: 900 s, run here 60 times faster).
        stamina.ResumeStaminaDepletion();
        Time.timeScale = 60f;
        Boot.Frames(450);
        Assert.InRange(stamina.GetCurrentStaminaPercentage(), 0.45f, 0.55f);

        // Empty: the player passes out and wakes at the bed.
        Assert.True(Boot.Frames(600, () => stamina.GetCurrentStaminaPercentage() < 0.01f));
        Assert.True(Boot.Frames(60, () => stamina.GetCurrentStaminaPercentage() > 0.99f));
        Time.timeScale = 1f;
        Assert.Equal(new Vector3(10f, 0f, 10f), player.playerMovement.transform.position);

        // Walking to the bed and confirming its popup: a sleep fills it, the clock on by the sleep time.
        player.PlayerData.currentStaminaAmount = 100f;
        System.DateTime before = TimeManager.Instance.DateTime;
        Boot.Interact(Object.FindObjectOfType<POIStamina>().interactableObject);
        Assert.True(TSPopup.IsShowingPopup());
        popups.ButtonPressed(0);
        Assert.True(Boot.Frames(60, () => stamina.GetCurrentStaminaPercentage() > 0.99f));
        Assert.InRange((TimeManager.Instance.DateTime - before).TotalHours, stamina.fullRecoverSleepTime, stamina.fullRecoverSleepTime + 0.5);
        Assert.DoesNotContain("at PlayerStamina", log.ToString());
    }

    private static T Rect<T>(string name, GameObject parent, Vector2 size) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        gameObject.AddComponent<RectTransform>().sizeDelta = size;
        gameObject.transform.SetParent(parent.transform);
        return typeof(T) == typeof(RectTransform) ? gameObject.GetComponent<T>() : gameObject.AddComponent<T>();
    }

    [Fact]
    public void PlaceAndRemoveAMapWaypoint()
    {
        StringWriter log = Level();
        // The menu map: a 2000 m square map in a 1000 wide viewport with a centred cursor, its
        // icons made from a prefab.
        MapIcon icon = SceneBuilders.Prefab<MapIcon>();
        icon.gameObject.AddComponent<RectTransform>();
        SceneBuilders.Set(icon, "rectTransform", icon.GetComponent<RectTransform>());
        SceneBuilders.Set(icon, "image", Rect<Image>("Image", icon.gameObject, Vector2.one));
        SceneBuilders.Set(MapManager.Instance, "menuMapIconPrefab", icon);
        GameObject viewObject = new GameObject("Map view");
        viewObject.SetActive(false);
        MapViewController view = viewObject.AddComponent<MapViewController>();
        ManualDragScrollRect scroll = Rect<ManualDragScrollRect>("Scroll", viewObject, new Vector2(1000f, 1000f));
        scroll.content = Rect<RectTransform>("Content", scroll.gameObject, new Vector2(2000f, 2000f));
        SceneBuilders.Set(view, "scrollRect", scroll);
        SceneBuilders.Set(view, "viewport", scroll.GetComponent<RectTransform>());
        SceneBuilders.Set(view, "cursor", Rect<RectTransform>("Cursor", viewObject, new Vector2(50f, 50f)));
        SceneBuilders.Set(view, "mapMarkersContainer", scroll.content);
        SceneBuilders.Set(view, "mapFieldStatsViewController", Rect<MapFieldStatsViewController>("Stats", viewObject, Vector2.one));
        SceneBuilders.Set(view, "textMarkerTitle", Rect<TextMeshProUGUI>("Title", viewObject, Vector2.one));
        viewObject.SetActive(true);
        Boot.Frames(2);

        // Placed where the cursor is (the map's middle), one at a time.
        view.PlaceWayPoint();
        view.PlaceWayPoint();
        Boot.Frames(2);
        MapManager.MapMarkerEntry waypoint = MapManager.Instance.mapMarkers.Find(i => i.owner.MarkerType == "map_waypoint");
        Assert.Single(MapManager.Instance.mapMarkers.FindAll(i => i.owner.MarkerType == "map_waypoint"));
        Assert.Equal(Vector3.zero, waypoint.owner.transform.position);
        Assert.Same(scroll.content, waypoint.menuMapIcon.transform.parent);
        Assert.Equal(Vector2.zero, waypoint.menuMapIcon.RectTransform.anchoredPosition);

        // Removed once the popup is confirmed; the icon goes with it.
        view.RemoveWayPoint();
        Assert.True(TSPopup.IsShowingPopup());
        popups.ButtonPressed(0);
        Boot.Frames(2);
        Assert.Null(MapManager.Instance.mapMarkers.Find(i => i.owner.MarkerType == "map_waypoint"));
        Assert.True(waypoint.menuMapIcon == null);
        Assert.DoesNotContain("at Map", log.ToString());
    }

    private static void Run(string line)
    {
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute(line));
    }

    private static string Step(JobHandler job)
    {
        return job.GetCurrentStepViewData() == null ? null : job.GetCurrentStepViewData().stepDescription;
    }

    [Fact]
    public void TutorialRunsItsFirstSteps()
    {
        StringWriter log = Level(true);
        VehiclePrefab("VEH_Tractor_S");
        AttachmentPrefab("ATT_Cultivator");
        PlayerGroup player = PlayerGroupManager.PlayerGroup;
        player.playerMovement.transform.position = new Vector3(0f, 0f, -40f);

        JobsManager.Instance.StartTutorialJob();
        Assert.True(JobsManager.Instance.IsCurrentJobTutorial());
        JobHandler job = JobsManager.Instance.GetCurrentFarmJob();
        Assert.Equal("tutorial_step_go_to_farm", Step(job));
        float stamina = player.playerStamina.GetCurrentStaminaPercentage();

        // Walking north into the farm (stamina paused): the tractor and cultivator wait at its rows.
        ReInput.players.GetPlayer(0).SetAxis("CharacterVertical", 1f);
        Assert.True(Boot.Frames(600, () => Step(job) == "tutorial_step_get_in"));
        ReInput.players.GetPlayer(0).SetAxis("CharacterVertical", 0f);
        Assert.Equal(stamina, player.playerStamina.GetCurrentStaminaPercentage());
        PlayerVehicle tractor = EquipmentManager.Instance.vehicles[0];
        Assert.Equal("VEH_Tractor_S", tractor.typeIdentifier);
        Assert.False(tractor.PlayerVehicleData.isPlayerOwned);
        Assert.Equal("ATT_Cultivator", EquipmentManager.Instance.attachments[0].AttachmentIdentifier);
        Assert.Contains(MapManager.Instance.mapMarkers, i => i.owner.MarkerType == "map_go_to_location");

        // Getting in: on to the field.
        Boot.Interact(tractor.InteractableObject);
        Assert.True(Boot.Frames(10, () => Step(job) == "job_step_goto_field"));
        Assert.DoesNotContain("at JHS", log.ToString());
    }

    [Fact]
    public void BoardJobRunsAndCancelPunishes()
    {
        StringWriter log = Level(true);
        foreach (DataVehicle vehicle in DataSheet.VehicleModel.data)
        {
            VehiclePrefab(vehicle.identifier);
        }
        foreach (DataAttachment attachment in DataSheet.AttachmentModel.data)
        {
            AttachmentPrefab(attachment.identifier);
        }
        FarmGroup farm = FarmGroupsManager.Instance.GetFarmGroup("Farm_1");
        GameObject boardObject = new GameObject("Job board");
        boardObject.SetActive(false);
        JobBoardHandler board = boardObject.AddComponent<JobBoardHandler>();
        SceneBuilders.Set(board, "jobCollection", JobsManager.Instance.jobDesignCollection);
        SceneBuilders.Set(board, "farmGroup", farm);
        InteractableObject interactable = Child<InteractableObject>("Interact", boardObject);
        SceneBuilders.Set(board, "jobBoardInteractableObj", interactable);
        SceneBuilders.Set(board, "mapMarker", Child<MapMarker>("Marker", boardObject));
        boardObject.SetActive(true);
        TSNavigationController navigation = Gui(out CareerJobPopupViewController popup);

        // At the board its view lists the owner's field jobs; accepting the first spawns its
        // equipment on the farm and sends the player to the field.
        Boot.Interact(interactable);
        Assert.True(Boot.Frames(60, () => navigation.TopViewController is JobsBoardViewController && !navigation.IsInTransition));
        Press("UISubmit");
        JobHandler job = JobsManager.Instance.GetCurrentFarmJob();
        Assert.NotNull(job);
        Assert.Equal("job_step_goto_field", Step(job));
        Assert.Single(EquipmentManager.Instance.vehicles);
        Assert.NotEmpty(EquipmentManager.Instance.attachments);
        Assert.Contains(MapManager.Instance.mapMarkers, i => i.owner.MarkerType == "map_go_to_location");

        // Cancelled from the console: the equipment and marker go, the owner takes the penalty.
        FarmOwner owner = FarmOwnersManager.Instance.GetFarmOwner(farm.OwnerId);
        float reputation = owner.Reputation;
        Run("CancelCurrentJob");
        Boot.Frames(2);
        Assert.False(JobsManager.Instance.IsCurrentJobActive);
        Assert.Empty(EquipmentManager.Instance.vehicles);
        Assert.Empty(EquipmentManager.Instance.attachments);
        Assert.DoesNotContain(MapManager.Instance.mapMarkers, i => i.owner.MarkerType == "map_go_to_location");
        Assert.Equal(reputation - DataSheet.SettingsModel.GetById("job_failed_reputation").GetFloatValue(), owner.Reputation, 4);
        Assert.DoesNotContain("at JHS", log.ToString());
    }

    private static void Press(string action)
    {
        ReInput.players.GetPlayer(0).SetButton(action, true);
        Boot.Frames(1);
        ReInput.players.GetPlayer(0).SetButton(action, false);
        Boot.Frames(1);
    }

    /// <summary>
    /// Confirms the career popup with the submit action once it shows.
    /// </summary>
    private static void PressOk(TSNavigationController navigation, CareerJobPopupViewController popup)
    {
        Assert.True(Boot.Frames(60, () => navigation.TopViewController == popup && !navigation.IsInTransition));
        Press("UISubmit");
    }

    /// <summary>
    /// The in-game GUI as far as jobs need it: the root navigation, the career popup, the job
    /// board's view, the interaction prompt, the fader and a closed options menu.
    /// </summary>
    internal static TSNavigationController Gui(out CareerJobPopupViewController popup)
    {
        GameObject guiObject = new GameObject("GUI");
        guiObject.SetActive(false);
        InGameGUIManager gui = guiObject.AddComponent<InGameGUIManager>();
        TSNavigationController navigation = Child<TSNavigationController>("Root navigation", guiObject);
        SceneBuilders.Set(navigation, "rootViewController", Child<RootViewController>("Root view", guiObject));
        popup = Child<CareerJobPopupViewController>("Career popup", guiObject);
        popup.gameObject.SetActive(false);
        SceneBuilders.Set(popup, "okButton", Child<Button>("OK", popup.gameObject));
        SceneBuilders.Set(popup, "titleText", Child<TextMeshProUGUI>("Title", popup.gameObject));
        SceneBuilders.Set(popup, "descriptionText", Child<TextMeshProUGUI>("Description", popup.gameObject));
        JobsBoardViewController board = Child<JobsBoardViewController>("Job board", guiObject);
        board.gameObject.SetActive(false);
        JobsBoardTableView table = Child<JobsBoardTableView>("Table", board.gameObject);
        SceneBuilders.Set(table, "scroller", Child<EnhancedUI.EnhancedScroller.EnhancedScroller>("Scroller", table.gameObject));
        SceneBuilders.Set(table, "cellPrefab", SceneBuilders.Prefab<JobsBoardTableCell>());
        SceneBuilders.Set(board, "tableView", table);
        InteractableNotificationViewController prompt = Child<InteractableNotificationViewController>("Prompt", guiObject);
        prompt.gameObject.SetActive(false);
        SceneBuilders.Set(prompt, "legendButton", Child<LegendButton>("Legend", prompt.gameObject));
        SceneBuilders.Set(gui, "interactableNotificationViewController", prompt);
        SceneBuilders.Set(gui, "optionsNavController", Child<IngameOptionsNavigationController>("Options", popup.gameObject));
        SceneBuilders.Set(gui, "faderView", guiObject.AddComponent<FaderView>());
        SceneBuilders.Set(gui, "rootNavController", navigation);
        SceneBuilders.Set(gui, "careerJobPopupViewController", popup);
        SceneBuilders.Set(gui, "jobsBoardViewController", board);
        guiObject.SetActive(true);
        Boot.Frames(2);
        return navigation;
    }

    [Fact]
    public void CareerRunsItsFirstSteps()
    {
        StringWriter log = Level(true);
        VehiclePrefab("VEH_Tractor_S");
        AttachmentPrefab("ATT_Cultivator");
        PlayerGroupManager.PlayerGroup.playerMovement.transform.position = new Vector3(0f, 0f, -40f);
        TSNavigationController navigation = Gui(out CareerJobPopupViewController popup);

        // Farm_1 is the career's farm, the job cannot be cancelled, and mission 1 is announced.
        JobsManager.Instance.StartCareerJob();
        Assert.True(JobsManager.Instance.IsCareerJobActive);
        Assert.True(Boot.Frames(60, () => navigation.TopViewController == popup));

        // OK starts the tutorial alongside and asks the player to go to the farm.
        PressOk(navigation, popup);
        Assert.True(JobsManager.Instance.IsCurrentJobTutorial());
        Assert.Equal("career_mission_1_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);

        // Arriving at the farm announces mission 2.
        ReInput.players.GetPlayer(0).SetAxis("CharacterVertical", 1f);
        Assert.True(Boot.Frames(600, () => JobsManager.Instance.GetCurrentCareerStepViewData() == null));
        ReInput.players.GetPlayer(0).SetAxis("CharacterVertical", 0f);
        Assert.True(Boot.Frames(60, () => navigation.TopViewController == popup));

        // Mission 5 waits until the player owns a tractor (a bought one, not a job's).
        PressOk(navigation, popup);
        Run("JumpToCareerStep Mission5OwnTractor");
        Assert.False(JobsManager.Instance.IsCurrentJobActive);
        Assert.Equal("career_mission_5_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);
        EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, false, false, false, false);
        Boot.Frames(5);
        Assert.Equal("career_mission_5_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);
        EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, true, false, false, true);
        Assert.True(Boot.Frames(5, () => JobsManager.Instance.GetCurrentCareerStepViewData() == null));

        // Mission 6 waits for a plough; a rented one counts.
        PressOk(navigation, popup);
        Assert.Equal("career_mission_6_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);
        AttachmentPrefab("ATT_Plow");
        EquipmentManager.Instance.RentAttachment("ATT_Plow", ShopSpot);
        Assert.True(Boot.Frames(5, () => JobsManager.Instance.GetCurrentCareerStepViewData() == null));
        Assert.DoesNotContain("at JHS", log.ToString());
    }

    /// <summary>
    /// Job 18: with the money for it, the career's purchase step buys Farm_1 for the player at its
    /// price and raises the loan.
    /// </summary>
    [Fact]
    public void CareerBuysTheFarmAtItsPurchaseStep()
    {
        Boot.Reset();
        VehicleTests.GameScene(farm => farm.farmColliderArea = SceneBuilders.Child<BoxCollider>(farm, "Area"));
        JobsManager.Instance.StartCareerJob();
        Run("AddMoney 150000");
        int money = Money, loan = PlayerEconomyManager.Instance.data.loan;
        Run("JumpToCareerStep Mission7Money");
        Boot.Frames(5);
        Assert.Equal("Player_1", FarmGroupsManager.Instance.GetFarmGroup("Farm_1").OwnerId);
        Assert.Equal(money - 120000, Money);
        Assert.Equal(loan + 100000, PlayerEconomyManager.Instance.data.loan);
    }

    [Fact]
    public void EquipmentAndPlayerComeBackFromASave()
    {
        StringWriter log = Level(false, false, "VEH_Tractor_S", "ATT_Plow");
        Run("CreateEmptySaveSlotFile");
        Assert.True(Boot.Until(() => log.ToString().Contains("Save slot data file has been created.")));
        PlayerVehicle tractor = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, true, false, true, true);
        tractor.SetPaintColorUpgrade(Color.red);
        string guid = tractor.GetGUID();
        VehicleAttachment plough = EquipmentManager.Instance.CreateAttachment("ATT_Plow", new Vector3(20f, 0f, 0f), Quaternion.identity, true, false, true);
        plough.Container.localPosition = new Vector3(0f, 0f, 3f);
        PlayerGroupManager.PlayerGroup.playerMovement.transform.position = new Vector3(5f, 0f, 7f);
        PlayerGroupManager.PlayerGroup.PlayerData.currentStaminaAmount = 300f;

        Run("SaveData");
        Assert.True(Boot.Until(() => log.ToString().Contains("Saving finished")));
        Object.Destroy(root);
        Boot.Frames(2);
        bool cached = false;
        SaveGameDataManager.Instance.LoadDataSlotInToCache(ok => cached = ok);
        Assert.True(Boot.Until(() => cached));

        // The level wakes again with the saved tractor (a new object) and the player where he was.
        Level(false, true, "VEH_Tractor_S", "ATT_Plow");
        PlayerVehicle loaded = EquipmentManager.Instance.GetVehicleByGuid(guid);
        Assert.NotNull(loaded);
        Assert.NotSame(tractor, loaded);
        Assert.True(loaded.PlayerVehicleData.isPlayerOwned);
        Assert.True(loaded.PlayerVehicleData.hasFrontLoader);
        Assert.Equal(Color.red, loaded.GetPaintColor());
        Assert.True(Vector3.Distance(new Vector3(5f, 0f, 7f), PlayerGroupManager.PlayerGroup.playerMovement.transform.position) < 0.01f);
        Assert.InRange(PlayerGroupManager.PlayerGroup.PlayerData.currentStaminaAmount, 290f, 300f);
        VehicleAttachment loadedPlough = EquipmentManager.Instance.GetAttachmentByGuid(plough.GetGUID());
        Assert.Equal(new Vector3(20f, 0f, 3f), loadedPlough.Container.position);
    }
}
