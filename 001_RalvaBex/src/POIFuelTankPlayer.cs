using UnityEngine;

/// <summary>
/// Handles a POI, that is supposed to handle the mechanic to put fuel use of the player to the player fuel tank.
/// This one is intended to use the farm fuel tank to refuel the cans.
/// 
/// The current FarmGroupData Instance is needed for this.
/// </summary>
public sealed class POIFuelTankPlayer : PointOfInterest
{
    // <summary>
    // Reference to the FarmFuel data saved in each FarmGroupData.
    public FarmGroupData farmData;

    // <summary>
    // Flag if the already full notification has been activated.
    // This is done to reduce performance costs and prevent a stutter.
    private bool isShowingAlreadyFullAlert;

    // <summary>
    // Flag if the no gas in farm tank notification has been activated.
    // This is done to reduce performance costs and prevent a stutter.
    private bool isShowingEmptyAlert;



    private PlayerGroup PlayerGroup
    {
        get
        {
            return PlayerGroupManager.PlayerGroup;
        }
    }

    private PlayerData playerData
    {
        get
        {
            return PlayerGroupManager.PlayerGroup.PlayerData;
        }
    }
    /// <summary>
    // Gets the InGameGUIManager instance as a property.
    private InGameGUIManager InGameGUIManager
    {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }

    protected override void Start()
    {
        base.Start();

        // Unlike the vehicle station, this fires once per interaction, so one press fills as much
        // as possible at once.
        interactableObject.OnInteractingEvent += RefuelCanister;
        interactableObject.OnInteractingButtonUpEvent += DisableAllAlerts;
        interactableObject.OnLeavingEvent += DisableAllAlerts;
    }

    /// <summary>
    // Sets the FarmFuel save instance, that is stored in the FarmGroupData.
    /// </summary>
    /// <param name="farmData">The FarmFuel instance of the parent FarmGroupData.</param>    
    public void SetupFarmData(FarmGroupData farmData)
    {
        this.farmData = farmData;
    }

    private void DisableAllAlerts()
    {
        EnableFuelFullAlert(false);
        EnableEmptyAlert(false);

        if (InGameGUIManager.Exists)
        {
            InGameGUIManager.UnSupressInteractableMessage();
        }
    }

    /// <summary>
    // Toggles the Fueltank already full notification.
    /// </summary>
    /// <param name="state">Sets this instance to show/hide the warning when the fueltank already full.</param>    
    private void EnableFuelFullAlert(bool state)
    {
        if (!InGameGUIManager.Exists)
        {
            return;
        }

        if (state == isShowingAlreadyFullAlert)
        {
            // Already turned on, stop here
            return;
        }

        if (state)
        {
            // alert message canister is already full
            InGameGUIManager.ShowAlertMessage("poi_farmfueltank_gascan_full", string.Empty);
        }
        else
        {
            InGameGUIManager.HideAlertMessage("poi_farmfueltank_gascan_full");
        }
        isShowingAlreadyFullAlert = state;
    }

    /// <summary>
    // Toggles the Farmfueltank is empty notification.
    /// </summary>
    /// <param name="state">Sets this instance to show/hide the warning when the farmfueltank is empty.</param>    
    private void EnableEmptyAlert(bool state)
    {
        if (!InGameGUIManager.Exists)
        {
            return;
        }

        if (state == isShowingEmptyAlert)
        {
            // Already turned on, stop here
            return;
        }

        if (state)
        {
            InGameGUIManager.ShowAlertMessage("poi_farmfueltank_empty", string.Empty);
        }
        else
        {
            InGameGUIManager.HideAlertMessage("poi_farmfueltank_empty");
        }
        isShowingEmptyAlert = state;
    }

    /// <summary>
    // Performs the gas refueling job.
    /// </summary>
    private void RefuelCanister()
    {
        if (InGameGUIManager.Exists && InGameGUIManager.HasBlockingUI())
        {
            return;
        }
        // The empty check comes before the full check, so with both true only the empty alert
        // shows.
        if (farmData.Fuel <= 0)
        {
            // Farmtank is empty
            EnableEmptyAlert(true);
            return;
        }
        // Player canister is already full
        if (playerData.Fuel >= playerData.fuelCanisterSize)
        {
            EnableFuelFullAlert(true);
            return;
        }

        //needed gas
        float neededFuel = playerData.fuelCanisterSize - playerData.Fuel;

        //if there is enough fuel in farm tank
        float refuelAmount = farmData.Fuel >= neededFuel ? neededFuel : farmData.Fuel;
        //refueling canister
        playerData.Fuel += refuelAmount;
        //reduce farm tank
        farmData.Fuel -= refuelAmount;        
    }
}
