using Rewired;
using UnityEngine;

/// <summary>
/// Handles a POI, that is supposed to handle the mechanic to put fuel use of the player to the player fuel tank.
/// This one is intended to refuel the vehicle using the player fuel tank.
/// 
/// The current FarmGroupData Instance is needed for this and the playerFuelExpense is also needed.
/// </summary>
public sealed class POIFuelStationVehicle : PointOfInterest
{
    /// <summary>
    // Reference to the rewired player instance.
    private Rewired.Player player;

    /// <summary>
    // Flag if the already full notification has been activated.
    // This is done to reduce performance costs and prevent a stutter.
    private bool isShowingAlreadyFullAlert;

    /// <summary>
    // Flag if the not enough money notification has been activated.
    // This is done to reduce performance costs and prevent a stutter.
    private bool isShowingNotEnoughMoneyAlert;

    /// calculated gas cost
    private float remainingCost;

    /// <summary>
    // Cost per each liter filled
    [Tooltip("Fuelcost per Liter")]
    public int fuelCostPerLiter = 1;

    /// <summary>
    // Fuelling speed in liters per second
    [Tooltip("Liters per second.")]
    public int refuelingSpeed = 1;


    private PlayerGroup playerGroup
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

    protected override void Start()
    {
        base.Start();

        // Refuel runs every frame while the interact button is held in a vehicle, so the amounts
        // are scaled by frame time.
        interactableObject.OnContinuesInteractingEventVehicle += Refuel;
        interactableObject.OnInteractingButtonUpEventVehicle += DisableAllAlerts;
        interactableObject.OnLeavingEventVehicle += DisableAllAlerts;
    }

    /// <summary>
    // Performs the vehicle refuelling.
    /// </summary>
    private void Refuel()
    {
        // Returns quietly without a player group; the alerts stay as they were.
        if (playerGroup == null)
        {
            return;
        }

        if (!PlayerEconomyManager.Exists)
        {
            Debug.LogError("PlayerEconomyManager is missing!");
            return;
        }

        if (InGameGUIManager.Exists && InGameGUIManager.HasBlockingUI())
        {
            return;
        }
        
        PlayerVehicle playerVehicle = PlayerGroupManager.PlayerGroup.vehicle;

        if (playerVehicle == null)
        {
            return;
        }
        //if already full
        if (playerVehicle.PlayerVehicleData.currentFuel >= playerVehicle.fuelTank.GetMaxCapacity())
        {
            Debug.Log("Fueltank is already full");
            EnableFuelFullAlert(true);
            return;
        }
        //no money left
        if (PlayerEconomyManager.data.GetMoneyAmount() <= 0)
        {
            Debug.Log("Not enough money!"); 
            EnableNotEnoughMoneyAlert(true);
            return;
        }

        //refueling
        float refuelAmount = refuelingSpeed * Time.deltaTime;
        // Subtracting the not yet charged fraction keeps the total spend inside the balance.
        float maxRefuelAmount = (PlayerEconomyManager.data.GetMoneyAmount() - remainingCost) / fuelCostPerLiter;
        if (refuelAmount > maxRefuelAmount )
        {
            refuelAmount = maxRefuelAmount;
        }
        // Fractional cost carries over between frames: at 1 per litre, 0.4 litres on each of three
        // frames charges 0, 0, then 1, and keeps 0.2.
        remainingCost += ( refuelAmount * fuelCostPerLiter);
        // Truncating casts charge only whole units now; the remainder is kept by the modulo below.
        int refuelCost = (int)remainingCost;

        playerVehicle.PlayerVehicleData.currentFuel += refuelAmount;
        remainingCost %= 1;

        PlayerEconomyManager.PerformPurchase(refuelCost, PlayerTransactionType.FuelCost, false);
    }

    /// <summary>
    // Toggles the not enough money notification.
    /// </summary>
    /// <param name="state">Sets this instance to show/hide the warning when the player does not have enough money available.</param>    
    private void EnableNotEnoughMoneyAlert(bool state)
    {
        if (!InGameGUIManager.Exists)
        {
            return;
        }

        if (state == isShowingNotEnoughMoneyAlert)
        {
            // Already turned on, stop here
            return;
        }

        if (state)
        {
            InGameGUIManager.ShowAlertMessage("poi_fuel_nomoney", string.Empty);
        }
        else
        {
            InGameGUIManager.HideAlertMessage("poi_fuel_nomoney");
        }
        // Showing this alert also hides the full alert, but not the other way round.
        isShowingNotEnoughMoneyAlert = state;

        // Disable the already full notification.
        if (isShowingAlreadyFullAlert)
        {
            EnableFuelFullAlert(false);
        }
    }

    /// <summary>
    // Toggles the Fueltank already full notification.
    /// </summary>
    /// <param name="state">Sets this instance to show/hide the warning when the 
    /// fueltank already full.</param>    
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
            InGameGUIManager.ShowAlertMessage("poi_fuel_full", string.Empty);
        } 
        else
        {
            InGameGUIManager.HideAlertMessage("poi_fuel_full");
        }

        isShowingAlreadyFullAlert = state;
    }

    private void DisableAllAlerts()
    {
        EnableNotEnoughMoneyAlert(false);
        EnableFuelFullAlert(false);

        if (InGameGUIManager.Exists)
        {

            // Runs on button release or leaving, to give back the interaction message the alerts
            // took.
            InGameGUIManager.UnSupressInteractableMessage();

        }
    }

    /// <summary>
    /// Gets the PlayerEconomyManager instance as a property.
    /// </summary>    
    private PlayerEconomyManager PlayerEconomyManager
    {
        get
        {
            return SingleSceneSingleton<PlayerEconomyManager>.Instance;
        }
    }

    /// <summary>
    /// Gets the InGameGUIManager instance as a property.
    /// </summary>
    private InGameGUIManager InGameGUIManager
    {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }
}
