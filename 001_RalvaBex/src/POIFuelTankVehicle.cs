/*
 * Moves fuel from a farm's fuel store into the player's vehicle while the interaction continues,
 * and shows alerts when the store is empty or the tank is full. Start hooks Refuel to the
 * continuous-interaction event and clears the alerts on button release or on leaving.
 * SetupFarmData must be called before refuelling starts, because Refuel reads farmData. Two flags
 * track which alert is up, so show and hide calls go out only on a change.
 */
using UnityEngine;

public sealed class POIFuelTankVehicle : PointOfInterest
{
    private FarmGroupData farmData;
    private bool isShowingAlreadyFullAlert;
    private bool isShowingEmptyAlert;
    public float refuelingSpeed = 2f;

    private PlayerGroup playerGroup
    {
        get { return PlayerGroupManager.PlayerGroup; }
    }

    protected override void Start()
    {
        base.Start();
        interactableObject.OnContinuesInteractingEventVehicle += Refuel;
        interactableObject.OnInteractingButtonUpEventVehicle += DisableAllAlerts;
        interactableObject.OnLeavingEventVehicle += DisableAllAlerts;
    }

    public void SetupFarmData(FarmGroupData farmData)
    {
        this.farmData = farmData;
    }

    private void Refuel()
    {
        if (playerGroup == null)
            return;

        if (!SingleSceneSingleton<PlayerEconomyManager>.Exists)
        {
            Debug.LogError("PlayerEconomyManager is missing!");
            return;
        }

        if (SingleSceneSingleton<InGameGUIManager>.Exists && InGameGUIManager.HasBlockingUI())
            return;

        // The empty store is reported before the vehicle is checked, so this alert appears even
        // when there is no vehicle.
        if (farmData.Fuel <= 0)
        {
            EnableEmptyAlert(true);
            return;
        }

        PlayerVehicle vehicle = PlayerGroupManager.PlayerGroup.vehicle;
        if (vehicle == null)
            return;

        if (vehicle.PlayerVehicleData.currentFuel >= vehicle.fuelTank.GetMaxCapacity())
        {
            Debug.Log("Fueltank is already full");
            EnableFuelFullAlert(true);
            return;
        }

        // Scaled by frame time, so the rate is per second: at the default 2 and a 0.02 s frame,
        // 0.04 moves from the store to the tank.
        float fuel = refuelingSpeed * Time.deltaTime;

        vehicle.PlayerVehicleData.currentFuel += fuel;
        farmData.Fuel -= fuel;
    }

    private void EnableFuelFullAlert(bool state)
    {
        if (!SingleSceneSingleton<InGameGUIManager>.Exists)
            return;

        // A request for the state already shown returns here, so calling this every frame does not
        // push the message again.
        if (state == isShowingAlreadyFullAlert)
            return;

        if (state)
        {
            InGameGUIManager.ShowAlertMessage("poi_fuel_full", string.Empty, 0f);
        }
        else
        {
            InGameGUIManager.HideAlertMessage("poi_fuel_full");
        }

        isShowingAlreadyFullAlert = state;
    }

    private void EnableEmptyAlert(bool state)
    {
        if (!SingleSceneSingleton<InGameGUIManager>.Exists)
            return;

        if (state == isShowingEmptyAlert)
            return;

        if (state)
        {
            InGameGUIManager.ShowAlertMessage("poi_fueltank_empty", string.Empty, 0f);
        }
        else
        {
            InGameGUIManager.HideAlertMessage("poi_fueltank_empty");
        }

        isShowingEmptyAlert = state;
    }

    private void DisableAllAlerts()
    {
        EnableFuelFullAlert(false);
        EnableEmptyAlert(false);

        if (SingleSceneSingleton<InGameGUIManager>.Exists) 
        {
            InGameGUIManager.UnSupressInteractableMessage();
        }
    }

    private InGameGUIManager InGameGUIManager
    {
        get { return SingleSceneSingleton<InGameGUIManager>.Instance; }
    }
}
