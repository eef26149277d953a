using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// Vehicles, fuel and washing in the game scene with the level, driven through the input the
/// vehicle reads. Physics is plain: bodies do not move, so
/// these check the game's rules (fuel per use, hitch states, dirt) rather than motion.
/// </summary>
public class VehicleTests
{
    private static Rewired.Player Input => ReInput.players.GetPlayer(0);

    /// <summary>
    /// From the seat: backed up until the back hitch meets the attachment's connector (the plain
    /// physics moves no body), whose trigger then enters the hitch's, and the hitch button pressed.
    /// </summary>
    internal static void Hitch(PlayerVehicle tractor, VehicleAttachment attachment)
    {
        PhysicalHitch hitch = tractor.backAttachmentController.GetComponentInChildren<PhysicalHitch>();
        tractor.transform.position += attachment.Connector.transform.position - hitch.transform.position;
        Trigger(hitch, attachment.Connector.GetComponent<Collider>());
        Boot.Frames(2);
        Hold("VehicleHitchBack", 1);
        Boot.Frames(5);
    }

    /// <summary>
    /// The game scene with the level (farm adds to Farm_1), and the player's small tractor at 20,0,20.
    /// </summary>
    private static PlayerVehicle Tractor(System.Action<FarmGroup> farm = null)
    {
        Level.Game(farm);
        Level.Tractor();
        PlayerVehicle tractor = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", new Vector3(20f, 0f, 20f), Quaternion.identity, true, false, false, true);
        Boot.Frames(2);
        return tractor;
    }

    private static void Hold(string action, int frames)
    {
        Input.SetButton(action, true);
        Boot.Frames(frames);
        Input.SetButton(action, false);
        Boot.Frames(2);
    }

    private static void Run(string line)
    {
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute(line));
    }

    private static System.Collections.IEnumerator InFrame(string line)
    {
        yield return null;
        Run(line);
    }

    [Fact]
    public void TractorIsEnteredDrivenOnItsFuelAndLeft()
    {
        PlayerVehicle tractor = Tractor();
        PlayerGroup player = PlayerGroupManager.PlayerGroup;
        PlayerVehicleData data = tractor.PlayerVehicleData;
        Boot.Interact(tractor.InteractableObject);
        Assert.Same(tractor, player.vehicle);
        Assert.False(tractor.InteractableObject.gameObject.activeSelf);

        // Full gas at a standstill: full torque, and the sheet's fuel use (0.004 l/s) in two seconds
        // less the throttle's ramp.
        Input.SetAxis("VehicleGas", 1f);
        Boot.Frames(120);
        Assert.True(tractor.vehicleMovement.vehicleActionHandler.IsEngineOn);
        Assert.Equal(1500f, tractor.wheels[0].MotorTorque, 0);
        Assert.InRange(200f - data.currentFuel, 0.006f, 0.008f);
        // The dashboard's fuel meter follows the tank.
        Transform needle = Object.FindObjectOfType<HUDDashboardView>().transform.Find("Fuel/objectRotatableIndicator");
        Assert.True(Quaternion.Euler(0f, 0f, -180f * tractor.fuelTank.GetCapacityUsage()) == needle.localRotation);
        // Released: no torque, no fuel.
        Input.SetAxis("VehicleGas", 0f);
        Boot.Frames(2);
        float fuel = data.currentFuel;
        Boot.Frames(60);
        Assert.Equal(0f, tractor.wheels[0].MotorTorque);
        Assert.Equal(fuel, data.currentFuel);

        // A held press of the in/out button: out beside the tractor, the engine off.
        Hold("GMVerticalInOut", 20);
        Assert.Null(player.vehicle);
        Assert.True(tractor.InteractableObject.gameObject.activeSelf);
        Assert.False(tractor.vehicleMovement.vehicleActionHandler.IsEngineOn);
        Assert.Equal(tractor.vehicleRB.position + new Vector3(3f, 1f, 0f), player.playerMovement.transform.position);

        // The vehicles tab lists it; submit opens its view, whose submit sells it.
        VehicleOverviewTableViewCell row = ViewTests.OptionsTab<VehicleOverviewViewController>("menu_button_vehicles").GetComponentInChildren<VehicleOverviewTableViewCell>();
        Assert.Equal(TSLocalization.GetTranslation(DataSheet.VehicleModel.GetById("VEH_Tractor_S").nameKey), row.transform.Find("textVehicleName").GetComponent<TMPro.TextMeshProUGUI>().text);
        int money = Money;
        Boot.Press("UISubmit");
        ViewTests.Top<VehicleSelectViewController>();
        Boot.Press("UISubmit");
        Assert.Empty(EquipmentManager.Instance.GetPlayerOwnedVehicles());
        Assert.True(Money > money);
    }

    /// <summary>
    /// A point of interest with its interactable (under parent when given), which the vehicle's
    /// interactor reaches as the engine's physics would report its trigger entering.
    /// </summary>
    private static T Point<T>(PlayerVehicle reachedBy = null, Component parent = null) where T : PointOfInterest
    {
        GameObject gameObject = new GameObject(typeof(T).Name);
        gameObject.SetActive(false);
        InteractableObject interactable = gameObject.AddComponent<InteractableObject>();
        interactable.interactionType = InteractionTypes.PlayerAndVehicle;
        T point = gameObject.AddComponent<T>();
        point.interactableObject = interactable;
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
            gameObject.SetActive(true);
            return point;
        }
        gameObject.SetActive(true);
        Boot.Frames(1);
        if (reachedBy != null)
        {
            Reach(reachedBy, point);
        }
        return point;
    }

    private static void Reach(PlayerVehicle vehicle, PointOfInterest point)
    {
        Trigger(vehicle.GetComponentInChildren<PlayerVehicleInteractor>(), point.gameObject.AddComponent<BoxCollider>());
    }

    internal static void Trigger(Component receiver, Collider other)
    {
        receiver.GetType().GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(receiver, new object[] { other });
    }

    private static int Money => PlayerEconomyManager.Instance.data.GetMoneyAmount();

    [Fact]
    public void FuelStationFillsTheDrivenTractorWhileInteractIsHeldAndCharges()
    {
        PlayerVehicle tractor = Tractor();
        tractor.PlayerVehicleData.currentFuel = 150f;
        Boot.Interact(tractor.InteractableObject);
        POIFuelStationVehicle station = Point<POIFuelStationVehicle>(tractor);
        station.refuelingSpeed = 30;
        station.fuelCostPerLiter = 2;
        int money = Money;

        // A second held: 30 l at 2 a litre, charged in whole units.
        Hold("GMInteract", 60);
        Assert.InRange(tractor.PlayerVehicleData.currentFuel, 179.4f, 180.6f);
        Assert.InRange(money - Money, 59, 61);
        Assert.Equal(money - Money, -PlayerEconomyManager.Instance.data.transactions.FindAll(t => t.type == PlayerTransactionType.FuelCost).ConvertAll(t => t.price).Sum());

        // Held on past full: the tank stops at its size and the station tells so.
        Hold("GMInteract", 180);
        Assert.Equal(200f, tractor.PlayerVehicleData.currentFuel);
        Assert.Contains("Fueltank is already full", Boot.Log().ToString());
    }

    /// <summary>
    /// Farm_1 with its fuel station (at 1 a litre) and the tank of the kind given, under it.
    /// </summary>
    private static System.Action<FarmGroup> FuelFarm<T>(System.Action<T> tank) where T : PointOfInterest
    {
        return farm =>
        {
            Point<POIFuelStationPlayer>(null, farm).fuelCostPerLiter = 1;
            tank(Point<T>(null, farm));
        };
    }

    /// <summary>
    /// The farm's tank filled at its station, as the player interacting with it buys.
    /// </summary>
    private static POIFuelStationPlayer FillFarmTank()
    {
        POIFuelStationPlayer station = Object.FindObjectOfType<POIFuelStationPlayer>();
        Boot.Interact(station.interactableObject);
        return station;
    }

    [Fact]
    public void JerrycanFromTheFarmTankAndGasCanRefillAnEmptyTractor()
    {
        POIFuelTankPlayer tank = null;
        PlayerVehicle tractor = Tractor(FuelFarm<POIFuelTankPlayer>(t => tank = t));
        PlayerData player = PlayerGroupManager.PlayerGroup.PlayerData;
        // The gas can is not for a tank with fuel in it.
        Run("GasCan 20");
        Assert.Contains("Gascan is not usable!", Boot.Log().ToString());
        tractor.PlayerVehicleData.currentFuel = 0f;
        FillFarmTank();

        // The can is filled at the farm tank, and the empty tractor's prompt turns to refuelling.
        Boot.Interact(tank.interactableObject);
        Assert.Equal(20f, player.Fuel);
        Assert.Equal(4980f, tank.farmData.Fuel);
        Boot.Frames(1);
        Assert.Equal("action_fillfueltank_vehicle", tractor.InteractableObject.descriptionKey);
        // Interacting pours the whole can in instead of getting in.
        Boot.Interact(tractor.InteractableObject);
        Assert.Null(PlayerGroupManager.PlayerGroup.vehicle);
        Assert.Equal(20f, tractor.PlayerVehicleData.currentFuel);
        Assert.Equal(0f, player.Fuel);

        // The empty tank unlocked the gas can; once used, its 30 s cooldown runs.
        Run("GasCan 15");
        Assert.Equal(35f, tractor.PlayerVehicleData.currentFuel);
        Boot.Frames(1);
        Run("GasCan 15");
        Assert.Equal(35f, tractor.PlayerVehicleData.currentFuel);
    }

    /// <summary>
    /// The farm's tank fills the tractor driven up to it while interact is held, and what it
    /// gives is missing from the farm's tank, which its station fills up again for as much.
    /// </summary>
    [Fact]
    public void FarmTankFillsTheDrivenTractor()
    {
        POIFuelTankVehicle tank = null;
        PlayerVehicle tractor = Tractor(FuelFarm<POIFuelTankVehicle>(t => tank = t));
        POIFuelStationPlayer station = FillFarmTank();
        tractor.PlayerVehicleData.currentFuel = 150f;
        tank.refuelingSpeed = 30f;
        Boot.Interact(tractor.InteractableObject);
        Reach(tractor, tank);
        int money = Money;

        Hold("GMInteract", 60);
        Assert.InRange(tractor.PlayerVehicleData.currentFuel, 179.4f, 180.6f);
        Hold("GMVerticalInOut", 20);
        Boot.Interact(station.interactableObject);
        Assert.InRange(money - Money, 29, 31);
    }

    [Fact]
    public void PloughIsHitchedAndUnhitchedFromTheSeat()
    {
        PlayerVehicle tractor = Tractor();
        Level.Attachment("ATT_Plow");
        PhysicalHitch hitch = tractor.backAttachmentController.GetComponentInChildren<PhysicalHitch>();
        VehicleAttachment plough = EquipmentManager.Instance.CreateAttachment("ATT_Plow", hitch.transform.position, Quaternion.identity, true, false, false);
        Boot.Interact(tractor.InteractableObject);
        Trigger(hitch, plough.Connector.GetComponent<Collider>());
        Boot.Frames(2);

        Hold("VehicleHitchBack", 1);
        Boot.Frames(5);
        Assert.Equal(HitchStatus.Linked, hitch.Status);
        Assert.Equal(new List<VehicleAttachment> { plough }, tractor.GetConnectedAttachments());
        Assert.Equal(tractor.GetGUID(), plough.playerAttachmentData.attachedToGUID);
        Assert.Same(tractor.transform.root, plough.transform.parent);

        Hold("VehicleHitchBack", 1);
        Boot.Frames(5);
        Assert.Equal(HitchStatus.Free, hitch.Status);
        Assert.Empty(tractor.GetConnectedAttachments());
        Assert.Equal(string.Empty, plough.playerAttachmentData.attachedToGUID);
        Assert.Same(EquipmentManager.Instance.transform, plough.transform.parent);
    }

    [Fact]
    public void FrontLoaderIsMountedMovedAndRemoved()
    {
        PlayerVehicle tractor = Tractor();
        Boot.Interact(tractor.InteractableObject);
        Run("AttachFrontloader true");
        Boot.Frames(2);
        FrontLoaderController loader = tractor.frontLoaderController;
        Assert.NotNull(loader);
        Assert.True(tractor.PlayerVehicleData.hasFrontLoader);

        // The advertised toggle hands the stick to the loader, which lifts the arm 45 degrees a
        // second; the vehicle keeps the pose.
        Input.SetButton("VehicleToggleFrontloader", true);
        Boot.Frames(1);
        Input.SetButton("VehicleToggleFrontloader", false);
        Assert.True(tractor.vehicleMovement.isControllingFrontloader);
        Input.SetAxis("VehicleFrontLoaderY", 1f);
        Boot.Frames(30);
        Input.SetAxis("VehicleFrontLoaderY", 0f);
        Assert.InRange(loader.ArmPose, 21f, 24f);
        Assert.Equal(loader.ArmPose, tractor.PlayerVehicleData.frontloaderData.armPose);

        // Removed from the console, which runs inside a frame.
        tractor.StartCoroutine(InFrame("AttachFrontloader false"));
        Boot.Frames(2);
        Assert.True(loader == null);
        Assert.False(tractor.PlayerVehicleData.hasFrontLoader);
    }

    [Fact]
    public void DirtBuildsUpOnAFieldAndTheWashClearsIt()
    {
        Level.Game();
        Level.Tractor();
        PlayerVehicle onField = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", new Vector3(80f, 0f, 80f), Quaternion.identity, true, false, false, false);
        PlayerVehicle inYard = EquipmentManager.Instance.CreateVehicle("VEH_Tractor_S", new Vector3(20f, 0f, 20f), Quaternion.identity, true, false, false, false);
        Boot.Frames(2);

        // From clean to fully dirty takes 8 hours, and only on a field.
        Run("Time_SkipHours 2");
        Assert.Equal(0.25f, onField.PlayerVehicleData.dirtinessPercentage, 3);
        Assert.Equal(0f, inYard.PlayerVehicleData.dirtinessPercentage);

        // Driven into the wash, which asks first.
        onField.transform.position = new Vector3(20f, 0f, 40f);
        Boot.Interact(onField.InteractableObject);
        POIVehiclewash wash = Point<POIVehiclewash>();
        wash.interactableObject.InteractingEventVehicle();
        Assert.True(TSPopup.IsShowingPopup());
        Object.FindObjectOfType<FENRIREX.TSStandardPopupViewHandler>().ButtonPressed(0);
        Assert.Equal(0f, onField.PlayerVehicleData.dirtinessPercentage);
    }
}
