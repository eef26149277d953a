/*
 * Runs the game's own managers, views and components inside xUnit facts, each checking one
 * behaviour. The Boot and Level helpers load scenes, step frames, press input actions and read the
 * log. JobLevel, Board and Work are shared in that order by the job tests: the level sets Field_3
 * up so that only a watering job fits it, the board must offer exactly that job, and Work accepts
 * it and hitches the water tank. Run asserts that each console command was handled, so a mistyped
 * command fails the test where it is issued.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Plain slips and parts that nothing joined, each through the game's own classes.
/// </summary>
public class FaultTests
{
    [Fact]
    public void SavedPlayerDataIsReadOnTheNextStart()
    {
        Boot.Reset();
        DataManager first = new GameObject("DataManager").AddComponent<DataManager>();
        DataManager.PlayerData.musicVolume = 0.25f;
        bool saved = false;
        // The callback only records the result; it is asserted after a frame has passed and the
        // second DataManager has been created.
        first.SavePlayerData(ok => saved = ok);
        // Unity defers Object.Destroy until the end of the frame, so the frame step below is what
        // removes the first manager before the second one is added.
        Object.Destroy(first.gameObject);
        Boot.Frames(1);
        DataManager second = new GameObject("DataManager").AddComponent<DataManager>();
        Assert.True(saved);
        // The value is read through the static DataManager.PlayerData after the second instance
        // has started.
        Assert.Equal(0.25f, DataManager.PlayerData.musicVolume);

        // A corrupt file starts fresh, as a missing one does.
        Object.Destroy(second.gameObject);
        Boot.Frames(1);
        // Overwrites the player data file under persistentDataPath with text that is not valid
        // JSON.
        File.WriteAllText(Application.persistentDataPath + "/playerdata.dat", "{not json");
        new GameObject("DataManager").AddComponent<DataManager>();
        // The expected default comes from a fresh PlayerDataOld, so the test does not hard-code
        // the default volume.
        Assert.Equal(new PlayerDataOld().musicVolume, DataManager.PlayerData.musicVolume);
        Assert.Contains("Error while loading data", Boot.Log().ToString());
        Boot.Log(true);
    }

    [Fact]
    public void VideoSettingsRoundTripKeepsVsync()
    {
        QualityConfiguration written = new QualityConfiguration { vSyncCount = QualityConfiguration.VSyncOption.EveryVBlank, lodBias = 1f };
        QualityConfiguration read = new QualityConfiguration();
        foreach (GameSettingObject setting in written.ToGameSettingObjects())
        {
            // Each written setting is fed back by identifier into an empty configuration, in the
            // order that ToGameSettingObjects returns them.
            read.TryApplySetting(setting.identifier, setting.currentValue);
        }
        Assert.Equal(QualityConfiguration.VSyncOption.EveryVBlank, read.vSyncCount);
    }

    [Fact]
    public void ColliderInsideTestsUseHalfExtentsAndTheSphereCenter()
    {
        Boot.Reset();
        BoxCollider box = new GameObject("Box").AddComponent<BoxCollider>();
        // A size of 2 gives half extents of 1 on each axis. x = 0.9 is inside (0.9 < 1), and x =
        // 1.5 is outside even though it lies within the full size.
        box.size = new Vector3(2f, 2f, 2f);
        Assert.True(box.CheckInside(new Vector3(0.9f, 0f, 0f)));
        Assert.False(box.CheckInside(new Vector3(1.5f, 0f, 0f)));
        SphereCollider sphere = new GameObject("Sphere").AddComponent<SphereCollider>();
        // A SphereCollider's default radius is 0.5, so the origin, 5 units from the moved centre,
        // must be outside while the centre itself is inside.
        sphere.center = new Vector3(5f, 0f, 0f);
        Assert.True(sphere.CheckInside(new Vector3(5f, 0f, 0f)));
        Assert.False(sphere.CheckInside(Vector3.zero));
    }

    [Fact]
    public void MarketPricesTakeTheDifficultysDecreaseOnce()
    {
        // Waits until the TimeManager exists and the scene initializers have completed.
        Assert.True(Boot.Scene("GameScene", 600, () => TimeManager.Exists && SceneInitializer.AllCompleted));
        EconomyManager economy = EconomyManager.Instance;
        // The trading posts can appear after initialization, so this waits up to 120 frames for at
        // least one.
        Assert.True(Boot.Frames(120, () => economy.tradingPosts.Count > 0));
        float decrease = PlaySettingsManager.Instance.CurrentDifficultyData.marketPriceDecrease;
        // A zero decrease would make the applied and unapplied prices equal, so the check could
        // not tell them apart.
        Assert.True(decrease > 0f);
        foreach (TradingPostInstance post in economy.tradingPosts)
        {
            foreach (ProductInstance product in post.productInstances)
            {
                DataProduct row = DataSheet.ProductModel.data.Find(p => p.identifier == product.data.identifier);
                // Applying the decrease once and rounding is expected. With a sheet price of 100
                // and a decrease of 0.2 this gives 80, while applying it twice would give 64.
                Assert.Equal(Mathf.RoundToInt(row.maxLiterPrice * (1 - decrease)), product.data.maxLiterPrice);
            }
        }
    }

    [Fact]
    public void HoursSinceADateCountTheMilliseconds()
    {
        Assert.True(Boot.Scene("GameScene", 600, () => TimeManager.Exists && SceneInitializer.AllCompleted));
        TimeManager time = TimeManager.Instance;
        // 500 ms is 0.5 / 3600 ≈ 0.000139 h. A result that left out the milliseconds would be 0
        // and would miss at six decimals.
        Assert.Equal(0.5 / 3600, time.GetHoursSinceDate(time.DateTime.AddMilliseconds(-500)), 6);
    }

    [Fact]
    public void FailedDeleteShowsTheDeleteTitle()
    {
        // Boot.Reset returns the folder that the save files live in.
        string folder = Boot.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Assert.True(Boot.Frames(600, () => SaveGameDataManager.Exists && SceneInitializer.AllCompleted));
        // Creates a directory under the save file name for slot 1. Deleting it as a file throws
        // UnauthorizedAccessException, which is the failure path checked below.
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "save1.farm"));
        // Nullable, so that a callback that never ran (null) can be told apart from a reported
        // failure (false).
        bool? deleted = null;
        SaveGameDataManager.Instance.DeleteSaveData(1, ok => deleted = ok);
        Boot.Frames(2);
        Assert.False(deleted);
        Assert.Equal(TSLocalization.GetTranslation("file_delete_title"), Boot.PopupTitle());
        // The failure is logged with its exception, which the check after each test would take for a fault.
        Assert.Contains("UnauthorizedAccessException", Boot.Log().ToString());
        Boot.Log(true);
    }

    /// <summary>
    /// The level with the small tractor and the water tank, and Field_3 growing wheat short of water.
    /// </summary>
    internal static void JobLevel()
    {
        // Wheat is sown halfway and grown for 30 hours, with high nutrients and no pests but low
        // water. This leaves watering as the field's only job.
        Level.Game(null, "Field_3", true);
        Level.Tractor();
        Level.Attachment("ATT_WaterTank");
        Run("SowField 3 Wheat Halfway");
        Run("Time_SkipHours 30");
        Run("FieldSetNutratedHigh 3");
        Run("FieldSetNoninfestedHigh 3");
        Run("FieldSetWaterLow 3");
        // Gives the console changes two frames to reach the field before a board is opened.
        Boot.Frames(2);
    }

    /// <summary>
    /// Farm_1's job board, opened by the player, which makes its offers anew: here the field's watering job.
    /// </summary>
    internal static JobBoardHandler Board()
    {
        JobBoardHandler board = Object.FindObjectOfType<JobBoardHandler>();
        Boot.Interact(board.GetComponentInChildren<InteractableObject>());
        FENRIREX.TSNavigationController navigation = InGameGUIManager.Instance.GetHUDViewController().NavigationController;
        // Waits until the board view is on top and no longer moving, so that the submit in Work
        // reaches it.
        Assert.True(Boot.Frames(60, () => navigation.TopViewController is JobsBoardViewController && !navigation.IsInTransition));
        // Assert.Single fails on zero or several offers and returns the only one.
        Assert.Equal("job_watering_title", Assert.Single(board.GetJobsBoardViewData().jobs).titleKey);
        return board;
    }

    /// <summary>
    /// Accepts the board's job in its view and does what it asks before the field work: onto the
    /// field, into the job's tractor, and its water tank hitched.
    /// </summary>
    internal static void Work()
    {
        // Accepts the offer that is selected in the open board view.
        Press("UISubmit");
        PlayerGroup player = PlayerGroupManager.PlayerGroup;
        // Puts the player on Field_3 before entering the job's tractor.
        player.playerMovement.transform.position = new Vector3(80f, 0f, 80f);
        Boot.Frames(2);
        // The job's tractor is taken as the first spawned vehicle, and its water tank as the first
        // attachment.
        Boot.Interact(EquipmentManager.Instance.vehicles[0].InteractableObject);
        VehicleTests.Hitch(player.vehicle, EquipmentManager.Instance.attachments[0]);
    }

    private static void Run(string line)
    {
        // Execute returns whether the command was handled.
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute(line));
    }

    private static FarmOwner Owner()
    {
        return FarmOwnersManager.Instance.GetFarmOwner(FarmGroupsManager.Instance.GetFarmGroup("Farm_1").OwnerId);
    }

    [Fact]
    public void FieldDoneBeforeItsJobStartsFailsTheJob()
    {
        JobLevel();
        Board();
        // The field is watered after the offer is made but before it is accepted, so the job finds
        // its work already done when it starts.
        Run("FieldSetWaterHigh 3");
        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        Work();
        Boot.Frames(10);
        Assert.False(JobsManager.Instance.IsCurrentJobActive);
        // The failed job pays nothing, so the money is unchanged.
        Assert.Equal(money, PlayerEconomyManager.Instance.data.GetMoneyAmount());
    }

    [Fact]
    public void DoneJobRaisesTheOwnersReputation()
    {
        JobLevel();
        FarmOwner owner = Owner();
        float reputation = owner.Reputation;
        Board();
        Work();
        Boot.Frames(10);
        // While the water stays low, the accepted job is still running; watering the field then
        // completes it.
        Assert.True(JobsManager.Instance.IsCurrentJobActive);
        Run("FieldSetWaterHigh 3");
        Boot.Frames(10);
        Assert.False(JobsManager.Instance.IsCurrentJobActive);
        // The reputation is compared to four decimals because it is a float sum.
        Assert.Equal(reputation + DataSheet.SettingsModel.GetById("job_reward_reputation").GetFloatValue(), owner.Reputation, 4);
    }

    /// <summary>
    /// On a field, the field-information action opens its view; Cancel on the purchase
    /// question keeps the field with its owner, OK buys it.
    /// </summary>
    [Fact]
    public void FieldIsBoughtFromItsInformationView()
    {
        Level.Game(null, "Field_3", true);
        // Farm_1 belongs to the player, but its field still has to be bought separately.
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        FENRIREX.TSNavigationController navigation = InGameGUIManager.Instance.GetHUDViewController().NavigationController;
        FENRIREX.TSPopupViewHandler popups = Object.FindObjectOfType<FENRIREX.TSPopupViewHandler>();

        FarmField field = FarmlandManager.Instance.FarmFields[0];
        PlayerGroupManager.PlayerGroup.playerMovement.transform.position = new Vector3(80f, 0f, 80f);
        // The button is held for one frame and then released, which counts as a single press.
        Rewired.ReInput.players.GetPlayer(0).SetButton("GameFieldInformation", true);
        Boot.Frames(1);
        Rewired.ReInput.players.GetPlayer(0).SetButton("GameFieldInformation", false);
        Boot.Frames(30);
        FieldInformationViewController view = Assert.IsType<FieldInformationViewController>(navigation.TopViewController);

        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        view.BuyField();
        // Button 1 is Cancel on the purchase question; button 0 below is OK.
        popups.ButtonPressed(1);
        Boot.Frames(30);
        Assert.False(field.IsFieldOwnedByPlayer);
        view.BuyField();
        popups.ButtonPressed(0);
        Boot.Frames(30);
        Assert.True(field.IsFieldOwnedByPlayer);
        // Only a drop in money is checked, not the field's exact price.
        Assert.True(PlayerEconomyManager.Instance.data.GetMoneyAmount() < money);
    }

    [Fact]
    public void AttachmentStopsTheLoopOfTheStateItLeaves()
    {
        // The main menu is enough to get an AudioController.
        Assert.True(Boot.Scene("MainMenu", 300, () => SceneInitializer.AllCompleted));
        AudioController audio = Object.FindObjectOfType<AudioController>();
        // Registers the two audio IDs with the controller before the action plays them.
        audio.audioIDs.AddRange(new[] { "idle", "work" });
        DualStateAttachmentAction action = new GameObject("Sower").AddComponent<DualStateAttachmentAction>();
        action.AudioIDOnIdle = "idle";
        action.AudioIDOnActive = "work";
        action.SetActionState();
        action.CurrentState = BaseAction.State.Active;
        action.SetActionState();
        // Entering Active must stop the idle loop, not only start the work sound.
        Assert.False(AudioController.IsPlaying("idle"));
        Assert.True(AudioController.IsPlaying("work"));
        action.CurrentState = BaseAction.State.Idle;
        action.SetActionState();
        Assert.False(AudioController.IsPlaying("work"));
    }

    /// <summary>
    /// The level's weather forecast, each state it switches to from the scene's start going into
    /// states, run until it has its state.
    /// </summary>
    private static WeatherForecast Weather(List<string> states)
    {
        WeatherForecast forecast = null;
        // The listener is added in the level's setup callback, before the scene starts, so the
        // first state change is recorded too.
        Level.Game(level =>
        {
            forecast = Level.Scene<WeatherForecast>();
            forecast.OnStateChanged += () => states.Add(forecast.currentWeatherState.identifier);
        });
        // Returns once the weather has loaded and at least one state has been recorded.
        Assert.True(Boot.Frames(60, () => WeatherManager.Instance.isDoneLoading && states.Count > 0));
        return forecast;
    }

    [Fact]
    public void WeatherKeepsItsFirstStateForItsDuration()
    {
        List<string> states = new List<string>();
        WeatherForecast forecast = Weather(states);
        // Thirty more frames must not switch the state: the first state lasts for its own
        // duration.
        Boot.Frames(30);
        Assert.Single(states);
        Assert.True(forecast.currentStateDurationTime > 0f);
    }

    [Fact]
    public void LoadedWeatherKeepsItsSavedDurations()
    {
        WeatherForecast forecast = Weather(new List<string>());
        Run("Time_SkipHours 0.1");
        Boot.Frames(1);
        float target = forecast.targetStateDuration;
        float current = forecast.currentStateDurationTime;
        // After skipping 0.1 game hours, the state's elapsed duration is at least 0.1.
        Assert.True(current >= 0.1f);
        Run("SaveData");
        Boot.Frames(1);
        Assert.True(Boot.Until(() => !SaveGameDataManager.Instance.IsSaving));

        // Reloads the game scene from its save slot. The forecast is then fetched again from
        // WeatherManager, because the old object belongs to the unloaded scene.
        TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
        Assert.True(Boot.Until(() => Level.Started() && WeatherManager.Instance.isDoneLoading));
        forecast = WeatherManager.Instance.weatherForecast;
        Assert.Equal(target, forecast.targetStateDuration);
        // The elapsed time may advance slightly while loading, so up to 0.05 more is allowed.
        Assert.InRange(forecast.currentStateDurationTime, current, current + 0.05f);
    }

    [Fact]
    public void PlayerStockFindsItsProducts()
    {
        Assert.True(Boot.Scene("GameScene", 600, () => TimeManager.Exists && SceneInitializer.AllCompleted));
        EconomyManager economy = EconomyManager.Instance;
        Assert.True(Boot.Frames(120, () => economy.tradingPosts.Count > 0));
        TradingPostInstance post = economy.tradingPosts[0];
        ProductInstance product = post.productInstances[0];
        // A player stock with capacity 100; its product entry is matched to the post's by product
        // name.
        PlayerStock stock = new PlayerStock(100);
        ProductInstance own = stock.GetProducts().Find(p => p.data.productName == product.data.productName);
        // The post's incoming count is taken before the sale, so the increase can be measured.
        int incoming = product.capacityUsageIncrementor;
        stock.UpdateStock(product.data.productName, 50);
        Assert.Equal(50, own.capacityUsage);
        stock.SellProduct(product, 20, post);
        Assert.Equal(30, own.capacityUsage);
        // Stock of 50, less 20 sold, leaves 30, and the post's incoming count rises by the same
        // 20.
        Assert.Equal(incoming + 20, product.capacityUsageIncrementor);
    }

    /// <summary>
    /// A harvest job's set-up step puts the owner's field into growth with its crop sown; the field's
    /// saved cycle state says so, so a load resumes growth.
    /// </summary>
    [Fact]
    public void FieldPutIntoGrowthRecordsItsCycleState()
    {
        Level.Game(null, "Field_3", true);
        // The job step is built as a ScriptableObject, and its private fields are set by name
        // through SceneBuilders.Set.
        JDSFieldSetJobType step = ScriptableObject.CreateInstance<JDSFieldSetJobType>();
        SceneBuilders.Set(step, "setJobFieldType", JobTypes.Harvesting);
        SceneBuilders.Set(step, "cropType", FieldCropType.Wheat);
        FarmField field = FarmlandManager.Instance.FarmFields[0];
        // Runs the step's set-up against the level's first field, with no job running.
        step.SetupJobData(new JobContainerData { TargetField = field });
        Assert.Equal(FarmFieldCycleStatesTypes.Growth, field.fieldData.cycleStateType);
        Assert.Equal(FieldCropType.Wheat, field.fieldData.cycleCropType);
        Assert.Equal(FarmLandCropState.Sown, field.fieldData.cycleCropState);
    }

    private static T Part<T>(Component owner, string name, Vector3 position = default) where T : Component
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(owner.transform, false);
        part.transform.localPosition = position;
        return part.AddComponent<T>();
    }

    private static void Press(string action)
    {
        Rewired.ReInput.players.GetPlayer(0).SetButton(action, true);
        Boot.Frames(1);
        Rewired.ReInput.players.GetPlayer(0).SetButton(action, false);
        Boot.Frames(60);
    }

    /// <summary>
    /// The plough's work action lowers the three-point lifter it is hitched to, and
    /// raises it again. The lifter's 1 m arm is level at 0.5 m, so the heights 1 and 0 are 30 degrees
    /// up and down.
    /// </summary>
    [Fact]
    public void PloughActionLowersAndRaisesItsThreePointHitch()
    {
        Level.Game();
        PlayerVehicle tractorPrefab = Level.Vehicle("VEH_Tractor_S");
        // The hitch and lifter are built on the tractor prefab before any tractor is spawned, so
        // the spawned tractor carries them.
        PhysicalHitch hitch = Part<BoxCollider>(tractorPrefab, "Hitch").gameObject.AddComponent<PhysicalHitch>();
        hitch.hitchType = HitchType.ThreePoint;
        SceneBuilders.Set(hitch, "Rigidbody", tractorPrefab.vehicleRB);
        SceneBuilders.Set(hitch, "JointTemplate", Part<FixedJoint>(tractorPrefab, "Joint template"));
        ThreePointHitchController lifter = hitch.gameObject.AddComponent<ThreePointHitchController>();
        lifter.Name = "Lifter";
        lifter.Base = tractorPrefab.transform;
        // The arm and link pivots are 0.5 m up and 1 m apart along z. A height of 1 gives asin((1
        // - 0.5) / 1) = 30°, and a height of 0 gives −30°.
        lifter.ArmJoint = Part<HingeJoint>(tractorPrefab, "Arm", new Vector3(0f, 0.5f, -2f));
        lifter.LinkJoint = Part<HingeJoint>(tractorPrefab, "Link", new Vector3(0f, 0.5f, -3f));
        lifter.Animator = Part<Animator>(tractorPrefab, "Lifter animator");
        lifter.HeightTiltCurve = new AnimationCurve();
        lifter.DegreesPerSecond = 90f;
        SceneBuilders.Set(hitch, "ThreePointHitchController", lifter);
        tractorPrefab.backAttachmentController = tractorPrefab.gameObject.AddComponent<PlayerVehicleAttachmentController>();
        SceneBuilders.Set(tractorPrefab.backAttachmentController, "attachmentDirection", AttachementDirectionType.Back);
        SceneBuilders.Set(tractorPrefab.backAttachmentController, "hitches", new List<PhysicalHitch> { hitch });

        VehicleAttachment ploughPrefab = Level.Attachment("ATT_Plow", HitchType.ThreePoint);
        SceneBuilders.Set(ploughPrefab, "hitchPostLinkHeight", 1f);
        DualStateAttachmentAction lowering = ploughPrefab.gameObject.AddComponent<DualStateAttachmentAction>();
        lowering.IdleHitchHeight = 1f;
        lowering.ActiveHitchHeight = 0f;
        lowering.extraObjects = new GameObject[0];
        SceneBuilders.Set(lowering, "extraParticleEmitters", new ParticleSystem[0]);
        SceneBuilders.Set(ploughPrefab, "actions", new BaseVehicleAttachmentAction[] { lowering });

        PlayerVehicle tractor = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", new Vector3(20f, 0f, 20f), Quaternion.identity, true, false, false, false);
        // The hitch is looked up again on the spawned tractor; the earlier reference belonged to
        // the prefab.
        hitch = tractor.backAttachmentController.GetComponentInChildren<PhysicalHitch>();
        VehicleAttachment plough = EquipmentManager.Instance.CreateAttachment("ATT_Plow", hitch.transform.position, Quaternion.identity, true, false, false);
        HingeJoint arm = tractor.GetComponentInChildren<ThreePointHitchController>().ArmJoint;
        // The player gets into the tractor so that the hitch actions below reach it.
        Boot.Interact(tractor.InteractableObject);
        // The hitch's trigger meets the plough's connector, as the engine's physics would report it.
        typeof(PhysicalHitch).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(hitch, new object[] { plough.Connector.GetComponent<Collider>() });
        Boot.Frames(2);
        Press("VehicleHitchBack");
        // Pressing the back-hitch action after the trigger contact links the plough.
        Assert.Equal(HitchStatus.Linked, hitch.Status);

        // The first press switches the action to Active, whose hitch height of 0 lowers the arm
        // (limit −30°). The second press returns it to Idle at height 1 (+30°).
        Press("VehicleHitchBack_A0");
        Assert.Equal(-30f, arm.limits.min, 1);
        Press("VehicleHitchBack_A0");
        Assert.Equal(30f, arm.limits.min, 1);
    }
    /// <summary>
    /// At a livestock shop the cows' buy view offers no more animals than the money pays for.
    /// </summary>
    [Fact]
    public void LivestockPickerOffersWhatTheMoneyPays()
    {
        Level.Game();
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        // Spends everything except 23000.
        PlayerEconomyManager.Instance.PerformPurchase(PlayerEconomyManager.Instance.data.GetMoneyAmount() - 23000, PlayerTransactionType.Other, false);
        ViewTests.Shop("Livestock");
        Boot.Press("UISubmit");
        // Selects cell index 1, the second cell of the category, which holds the cows.
        ViewTests.Top<ShopCategoryItemsViewController>().GetComponentInChildren<ShopCategoryItemsGridViewHandler>().SelectCell(1, true);
        Boot.Press("UISubmit");
        PurchaseLivestockAmountPicker picker = ViewTests.Top<LivestockBuySellViewController>().GetComponentInChildren<PurchaseLivestockAmountPicker>();
        // Integer division floors the count. If a cow cost 5000, the picker would stop at 4,
        // leaving 3000 unspent.
        Assert.Equal(23000 / DataSheet.LivestockModel.GetBuyPriceForAnimal("LS_Cow", DataSheet.LivestockModel.GetById("LS_Cow").initialHealth), picker.maxValue);
    }

    /// <summary>
    /// Driving the player's tractor with its plough hitched on the player's field, the hire
    /// action the prompt shows hires a worker, paid up front, who ploughs the field in game time.
    /// </summary>
    [Fact]
    public void HiredWorkerPloughsTheField()
    {
        Level.Game(null, "Field_3", true);
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        FarmField field = FarmlandManager.Instance.FarmFields[0];
        // The field has to belong to the player before a worker can be hired for it.
        Assert.True(field.SetFieldOwnershipToPlayer());
        // The field is made barren, so it starts 0% ploughed and the worker has the whole field to
        // do.
        Run("BarrenField 3");
        Level.Tractor();
        Level.Attachment("ATT_Plow");
        PlayerVehicle tractor = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", new Vector3(80f, 0f, 80f), Quaternion.identity, true, false, false, true);
        // The plough is placed 5 m behind the tractor, on the field.
        VehicleAttachment plough = EquipmentManager.Instance.CreateAttachment("ATT_Plow", new Vector3(80f, 0f, 75f), Quaternion.identity, true, false, true);
        Boot.Frames(2);
        Boot.Interact(tractor.InteractableObject);
        VehicleTests.Hitch(tractor, plough);
        Boot.Frames(30);
        // Hiring becomes possible only once the player is driving the hitched tractor on the owned
        // field.
        Assert.True(FarmWorkersManager.Instance.CanHireWorkerForCurrentField());

        Rewired.ReInput.players.GetPlayer(0).SetButton("GMHireWorker", true);
        Boot.Frames(1);
        Rewired.ReInput.players.GetPlayer(0).SetButton("GMHireWorker", false);
        // A progression of zero or more shows that a worker is registered for the field. The hire
        // is paid at once as a HiredWorkers transaction.
        Assert.True(FarmWorkersManager.Instance.GetWorkerFieldProgression(field.fieldIdentifier) >= 0f);
        Assert.Contains(PlayerEconomyManager.Instance.data.transactions, t => t.type == PlayerTransactionType.HiredWorkers);
        // The worker takes the tractor, so the player is out of it and the vehicle is marked as in
        // use.
        Assert.Null(PlayerGroupManager.PlayerGroup.vehicle);
        Assert.True(tractor.PlayerVehicleData.isInUseByWorker);
        Assert.Equal(0f, field.PercentagePlowed);
        // The workers tab lists the worker on the field.
        WorkersViewCell row = Assert.Single(ViewTests.OptionsTab<WorkersViewController>("menu_button_workers").GetComponentsInChildren<WorkersViewCell>());
        Assert.Equal(TSLocalization.GetTranslation(DataSheet.FieldModel.GetById("Field_3").nameKey), row.transform.Find("plotNameText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Boot.Press("UIOptions");

        // Two game hours are enough for the worker to plough the whole field and free the tractor.
        Run("Time_SkipHours 2");
        Boot.Frames(2);
        Assert.Equal(1f, field.PercentagePlowed, 2);
        Assert.False(tractor.PlayerVehicleData.isInUseByWorker);
    }
}
