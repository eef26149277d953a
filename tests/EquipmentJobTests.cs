using System.IO;
using FENRIREX;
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
    /// Builds and wakes the level and runs frames until every manager has loaded its data.
    /// </summary>
    private static StringWriter Level()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        root = new GameObject("Level");
        root.SetActive(false);
        Child<TSSceneManager>();
        Child<TSInput.TSInputManager>();
        Child<SaveGameDataManager>();
        initializer = Child<SceneInitializer>();
        Manager<PlaySettingsManager>();
        Manager<TimeManager>();
        Manager<PlayerEconomyManager>();
        Manager<EquipmentManager>();
        Manager<PlayerGroupManager>();
        Child<MapManager>();

        EquipmentSpawnPointManager spawnPoints = Child<EquipmentSpawnPointManager>();
        spawnPoints.shopSpawnPoints = Child<EquipmentSpawnPointHolder>("Shop yard");
        EquipmentSpawnPoint point = Child<EquipmentSpawnPoint>("Spot", spawnPoints.shopSpawnPoints.gameObject);
        point.gameObject.AddComponent<BoxCollider>();
        point.transform.position = new Vector3(50f, 0f, 50f);

        PlayerGroup player = Child<PlayerGroup>("Player");
        player.playerMovement = Child<PlayerMovement>("Body", player.gameObject);
        player.playerMovement.gameObject.AddComponent<CharacterController>();
        player.playerStamina = Child<PlayerStamina>("Stamina", player.gameObject);
        player.currentCamera = Child<Camera>("Camera", player.gameObject);
        player.playerCamera = Child<PlayerCamera>("Head", player.playerMovement.gameObject);
        Child<POIStamina>("Bed").transform.position = new Vector3(10f, 0f, 10f);

        root.SetActive(true);
        Assert.True(Boot.Frames(300, () => SceneInitializer.AllCompleted && PlayerGroupManager.PlayerGroup.PlayerData != null));
        return log;
    }

    private static PlayerVehicle VehiclePrefab(string identifier)
    {
        PlayerVehicle vehicle = SceneBuilders.Prefab<PlayerVehicle>(identifier);
        vehicle.typeIdentifier = identifier;
        vehicle.wheels = new WheelController[0];
        vehicle.vehicleRB = Child<Rigidbody>("Vehicle RB", vehicle.gameObject);
        SceneBuilders.Set(vehicle, "centerOfMass", vehicle.vehicleRB.transform);
        SceneBuilders.Set(vehicle, "interactableObject", Child<InteractableObject>("Interact", vehicle.gameObject));
        EquipmentManager.Instance.loadedVehiclePrefabs.Add(vehicle);
        return vehicle;
    }

    private static Transform ShopSpot => EquipmentSpawnPointManager.Instance.GetShopSpawnPointHolder().GetEmptySpawnPoint().transform;

    private static int Money => PlayerEconomyManager.Instance.data.GetMoneyAmount();

    [Fact]
    public void BuyRentAndSellEquipment()
    {
        StringWriter log = Level();
        VehiclePrefab("VEH_Tractor_S");
        VehiclePrefab("VEH_Tractor_L");
        int start = Money;

        // Bought as the shop does: paid, then made at a free spot of the yard.
        PlayerEconomyManager.Instance.PerformPurchase(45000, PlayerTransactionType.NewEquipment);
        PlayerVehicle bought = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, true, false, true, true);
        PlayerVehicle rented = EquipmentManager.Instance.RentVehicle("VEH_Tractor_L", ShopSpot, false);
        Boot.Frames(2);
        Assert.Equal(new Vector3(50f, 0.2f, 50f), bought.transform.position);
        Assert.True(bought.PlayerVehicleData.hasFrontLoader);
        Assert.Equal(200, bought.PlayerVehicleData.currentFuel);
        Assert.True(rented.PlayerVehicleData.isRented);
        Assert.Equal(start - 45000 - 300, Money);
        Assert.Equal(2, EquipmentManager.Instance.GetPlayerOwnedVehicles().Count);
        Assert.Same(bought, EquipmentManager.Instance.GetVehicleByGuid(bought.GetGUID()));

        // A new vehicle sells at the first depreciation band; rented ones go back for nothing.
        int price = EquipmentManager.Instance.GetEquipmentSellPrice(bought);
        Assert.Equal(Mathf.FloorToInt(DataSheet.EquipmentDepreciationModel.GetByHours(0).selling * 45000), price);
        Assert.Equal(0, EquipmentManager.Instance.GetEquipmentSellPrice(rented));

        // Refused while a worker uses it.
        bought.PlayerVehicleData.isInUseByWorker = true;
        Assert.False(EquipmentManager.Instance.SellEquipment(bought));
        bought.PlayerVehicleData.isInUseByWorker = false;
        Assert.True(EquipmentManager.Instance.SellEquipment(bought));
        Assert.Equal(start - 45000 - 300 + price, Money);
        Assert.Null(EquipmentManager.Instance.GetVehicleByGuid(bought.GetGUID()));
        Assert.Single(EquipmentManager.Instance.GetCellData());

        // No money, no rent; no prefab, no vehicle.
        PlayerEconomyManager.Instance.PerformPurchase(Money, PlayerTransactionType.Other);
        Assert.Null(EquipmentManager.Instance.RentVehicle("VEH_Tractor_S", ShopSpot, false));
        Assert.False(EquipmentManager.Instance.CheckIfVehicleIdCanBeSpawned("VEH_Harvester"));
        // The bare prefab lacks lights and wheels, which its own scripts complain about.
        Assert.DoesNotContain("at EquipmentManager", log.ToString());
    }

    [Fact]
    public void StaminaRunsOutAndTheSleepFillsItAgain()
    {
        StringWriter log = Level();
        PlayerGroup player = PlayerGroupManager.PlayerGroup;
        PlayerStamina stamina = player.playerStamina;
        System.DateTime before = TimeManager.Instance.DateTime;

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

        // Empty: the player passes out and wakes at the bed, the clock on by the sleep time.
        Assert.True(Boot.Frames(600, () => stamina.GetCurrentStaminaPercentage() < 0.01f));
        Assert.True(Boot.Frames(60, () => stamina.GetCurrentStaminaPercentage() > 0.99f));
        Time.timeScale = 1f;
        Assert.Equal(new Vector3(10f, 0f, 10f), player.playerMovement.transform.position);
        Assert.True((TimeManager.Instance.DateTime - before).TotalHours >= stamina.fullRecoverSleepTime);

        // A sleep at the bed (after its popup) fills it too.
        player.PlayerData.currentStaminaAmount = 100f;
        stamina.SetSleeping(true, false);
        Assert.True(Boot.Frames(60, () => stamina.GetCurrentStaminaPercentage() > 0.99f));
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
        // icons made from a prefab, and the popup view.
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
        TSStandardPopupViewHandler popups = new GameObject("Popups").AddComponent<TSStandardPopupViewHandler>();
        SceneBuilders.Set(popups, "view", new GameObject("Popup view").AddComponent<TSPopupStandardView>());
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
}
