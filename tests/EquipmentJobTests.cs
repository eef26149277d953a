using System.IO;
using System.Linq;
using FENRIREX;
using Rewired;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipment, the player, the map and jobs in the game scene with the level.
/// </summary>
public class EquipmentJobTests
{
    private static Transform ShopSpot => EquipmentSpawnPointManager.Instance.GetShopSpawnPointHolder().GetEmptySpawnPoint().transform;

    private static int Money => PlayerEconomyManager.Instance.data.GetMoneyAmount();

    private static int Paid(PlayerTransactionType type)
    {
        return PlayerEconomyManager.Instance.data.transactions.FindAll(i => i.type == type).ConvertAll(i => i.price).Sum();
    }

    [Fact]
    public void RentAndSellEquipment()
    {
        Level.Game();
        Level.Vehicle("VEH_Tractor_S");
        Level.Vehicle("VEH_Tractor_L");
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
    }

    /// <summary>
    /// In the game scene, at the equipment shop the player picks the first category and its
    /// first item, a paint that costs extra and the first engine upgrade, and buys it.
    /// </summary>
    [Fact]
    public void ShopSellsATractorWithItsPaintAndEngineUpgrade()
    {
        Level.Game();
        Level.Vehicle("VEH_Tractor_S");
        int start = Money;

        // The shop's tab in the options: categories, their items and an item's upgrade view.
        ViewTests.Shop("Equipment");
        Boot.Press("UISubmit");
        ViewTests.Top<ShopCategoryItemsViewController>();
        Boot.Press("UISubmit");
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
    }

    [Fact]
    public void StaminaRunsOutAndTheSleepFillsItAgain()
    {
        Level.Game();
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
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(0);
        Assert.True(Boot.Frames(60, () => stamina.GetCurrentStaminaPercentage() > 0.99f));
        Assert.InRange((TimeManager.Instance.DateTime - before).TotalHours, stamina.fullRecoverSleepTime, stamina.fullRecoverSleepTime + 0.5);
    }

    /// <summary>
    /// The map tab's waypoint key places one (one at a time) at the cursor, over the player,
    /// its icon on the map; once the legend offers it, the delete key asks and removes it.
    /// </summary>
    [Fact]
    public void PlaceAndRemoveAMapWaypoint()
    {
        Level.Game();
        MapViewController map = ViewTests.OptionsTab<MapViewController>("menu_button_map");
        Boot.Press("UISetWaypoint");
        Boot.Press("UISetWaypoint");
        MapManager.MapMarkerEntry waypoint = MapManager.Instance.mapMarkers.Single(i => i.owner.MarkerType == "map_waypoint");
        Vector3 player = PlayerGroupManager.PlayerGroup.playerMovement.transform.position;
        Assert.Equal(new Vector3(player.x, 0f, player.z), waypoint.owner.transform.position);
        Assert.Same(map.markerParent, waypoint.menuMapIcon.transform.parent);

        Boot.Press("UIDeleteWaypoint");
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(0);
        Boot.Frames(2);
        Assert.DoesNotContain(MapManager.Instance.mapMarkers, i => i.owner.MarkerType == "map_waypoint");
        Assert.True(waypoint.menuMapIcon == null);
    }

    /// <summary>
    /// Moving the map cursor from one field's marker straight onto another field's marker shows
    /// the crops of the field now under the cursor.
    /// </summary>
    [Fact]
    public void MapFieldStatsFollowTheCursorFromFieldToField()
    {
        FarmField first = null, second = null;
        Level.Game(farm =>
        {
            first = Level.Scene<FarmField>();
            first.mapMarker.transform.position = new Vector3(300f, 0f, 300f);
            second = Object.Instantiate(first, farm.transform);
            second.gameObject.SetActive(true);
            second.fieldIdentifier = "Field_2";
            second.mapMarker.transform.position = new Vector3(300f, 0f, 400f);
            Level.Scene<FarmlandManager>().FarmFields.Add(second);
        });
        first.TallySow(FieldCropType.Maize);
        second.TallySow(FieldCropType.Barley);
        MapViewController map = ViewTests.OptionsTab<MapViewController>("menu_button_map");
        Transform stats = map.GetComponentInChildren<MapFieldStatsViewController>().transform;

        map.markerParent.localPosition = new Vector3(-300f, -300f, 0f);
        map.IsPOIInCursor();
        Assert.True(stats.Find("imageMaize").gameObject.activeSelf);
        Assert.False(stats.Find("imageBarley").gameObject.activeSelf);

        map.markerParent.localPosition = new Vector3(-300f, -400f, 0f);
        map.IsPOIInCursor();
        Assert.True(stats.Find("imageBarley").gameObject.activeSelf);
        Assert.False(stats.Find("imageMaize").gameObject.activeSelf);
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
        Level.Game(null, "Field_3", true);
        Level.Vehicle("VEH_Tractor_S");
        Level.Attachment("ATT_Cultivator");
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
    }

    [Fact]
    public void BoardJobRunsAndCancelPunishes()
    {
        Level.Game(null, "Field_3", true);
        foreach (DataVehicle vehicle in DataSheet.VehicleModel.data)
        {
            Level.Vehicle(vehicle.identifier);
        }
        foreach (DataAttachment attachment in DataSheet.AttachmentModel.data)
        {
            Level.Attachment(attachment.identifier);
        }
        FarmGroup farm = FarmGroupsManager.Instance.GetFarmGroup("Farm_1");
        TSNavigationController navigation = InGameGUIManager.Instance.GetHUDViewController().NavigationController;

        // At the board its view lists the owner's field jobs; accepting the first spawns its
        // equipment on the farm and sends the player to the field.
        Boot.Interact(farm.GetComponentInChildren<JobBoardHandler>().GetComponentInChildren<InteractableObject>());
        Assert.True(Boot.Frames(60, () => navigation.TopViewController is JobsBoardViewController && !navigation.IsInTransition));
        Boot.Press("UISubmit");
        JobHandler job = JobsManager.Instance.GetCurrentFarmJob();
        Assert.NotNull(job);
        Assert.Equal("job_step_goto_field", Step(job));
        Assert.Single(EquipmentManager.Instance.vehicles);
        Assert.NotEmpty(EquipmentManager.Instance.attachments);
        Assert.Contains(MapManager.Instance.mapMarkers, i => i.owner.MarkerType == "map_go_to_location");
        // The job log tab shows it.
        JobLogViewController jobLog = ViewTests.OptionsTab<JobLogViewController>("menu_button_joblog");
        Assert.Equal(TSLocalization.GetTranslation(JobsManager.Instance.GetJobInformation().jobDesignData.titleKey), jobLog.transform.Find("jobTitle").GetComponent<TMPro.TextMeshProUGUI>().text);
        Boot.Press("UIOptions");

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
    }
    /// <summary>
    /// Confirms the career popup with the submit action once it shows.
    /// </summary>
    private static void PressOk(TSNavigationController navigation)
    {
        Assert.True(Boot.Frames(60, () => navigation.TopViewController is CareerJobPopupViewController && !navigation.IsInTransition));
        Boot.Press("UISubmit");
    }

    [Fact]
    public void CareerRunsItsFirstSteps()
    {
        Level.Game(null, "Field_3", true);
        Level.Vehicle("VEH_Tractor_S");
        Level.Attachment("ATT_Cultivator");
        PlayerGroupManager.PlayerGroup.playerMovement.transform.position = new Vector3(0f, 0f, -40f);
        TSNavigationController navigation = InGameGUIManager.Instance.GetHUDViewController().NavigationController;

        // Farm_1 is the career's farm, the job cannot be cancelled, and mission 1 is announced.
        JobsManager.Instance.StartCareerJob();
        Assert.True(JobsManager.Instance.IsCareerJobActive);
        Assert.True(Boot.Frames(60, () => navigation.TopViewController is CareerJobPopupViewController));

        // OK starts the tutorial alongside and asks the player to go to the farm.
        PressOk(navigation);
        Assert.True(JobsManager.Instance.IsCurrentJobTutorial());
        Assert.Equal("career_mission_1_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);

        // Arriving at the farm announces mission 2.
        ReInput.players.GetPlayer(0).SetAxis("CharacterVertical", 1f);
        Assert.True(Boot.Frames(600, () => JobsManager.Instance.GetCurrentCareerStepViewData() == null));
        ReInput.players.GetPlayer(0).SetAxis("CharacterVertical", 0f);
        Assert.True(Boot.Frames(60, () => navigation.TopViewController is CareerJobPopupViewController));

        // Mission 5 waits until the player owns a tractor (a bought one, not a job's).
        PressOk(navigation);
        Run("JumpToCareerStep Mission5OwnTractor");
        Assert.False(JobsManager.Instance.IsCurrentJobActive);
        Assert.Equal("career_mission_5_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);
        EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, false, false, false, false);
        Boot.Frames(5);
        Assert.Equal("career_mission_5_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);
        EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, true, false, false, true);
        Assert.True(Boot.Frames(5, () => JobsManager.Instance.GetCurrentCareerStepViewData() == null));

        // Mission 6 waits for a plough; a rented one counts.
        PressOk(navigation);
        Assert.Equal("career_mission_6_step", JobsManager.Instance.GetCurrentCareerStepViewData().stepDescription);
        Level.Attachment("ATT_Plow");
        EquipmentManager.Instance.RentAttachment("ATT_Plow", ShopSpot);
        Assert.True(Boot.Frames(5, () => JobsManager.Instance.GetCurrentCareerStepViewData() == null));
    }

    /// <summary>
    /// With the money for it, the career's purchase step buys Farm_1 for the player at its
    /// price and raises the loan.
    /// </summary>
    [Fact]
    public void CareerBuysTheFarmAtItsPurchaseStep()
    {
        Level.Game();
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
        Level.Game(level =>
        {
            Level.Vehicle("VEH_Tractor_S");
            Level.Attachment("ATT_Plow");
        });
        PlayerVehicle tractor = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", ShopSpot, true, false, true, true);
        tractor.SetPaintColorUpgrade(Color.red);
        string guid = tractor.GetGUID();
        VehicleAttachment plough = EquipmentManager.Instance.CreateAttachment("ATT_Plow", new Vector3(20f, 0f, 0f), Quaternion.identity, true, false, true);
        plough.Container.localPosition = new Vector3(0f, 0f, 3f);
        PlayerGroupManager.PlayerGroup.playerMovement.transform.position = new Vector3(5f, 0f, 7f);
        PlayerGroupManager.PlayerGroup.PlayerData.currentStaminaAmount = 300f;

        Run("SaveData");
        Assert.True(Boot.Until(() => Boot.Log().ToString().Contains("Saving finished")));

        // The game loaded again from its slot, with the saved tractor (a new object) and the player where he was.
        TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
        Assert.True(Boot.Until(Level.Started));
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
