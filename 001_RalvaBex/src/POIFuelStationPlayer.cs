using UnityEngine;

/// <summary>
/// Handles a POI, that is supposed to simulate the farm fuel distribution tank.
/// This one is intended to refill the farm tank by buying fuel.
/// The current FarmGroupData Instance is needed for this.
/// </summary>
public sealed class POIFuelStationPlayer : PointOfInterest
{
    // <summary>
    // Reference to the FarmFuel data saved in each FarmGroupData.
    private FarmGroupData farmData;

    // stores the total gas cost
    private float totalCost;

    // The cost per each fuel unit
    public int fuelCostPerLiter = 1000;

    // <summary>
    // Sets the FarmFuel save instance, that is stored in the FarmGroupData.
    /// </summary>
    /// <param name="farmData">The FarmFuel instance of the parent FarmGroupData.</param>    
    public void SetupFarmData(FarmGroupData farmData)
    {
        this.farmData = farmData;
    }


    // <summary>
    // Handles refilling the farm tank
    /// </summary>
    public override void PerformActionHandler()
    {
        base.PerformActionHandler();

        if (!PlayerEconomyManager.Exists)
        {
            Debug.LogError("PlayerEconomyManager is missing!");
            return;
        }

        if (InGameGUIManager.Exists && InGameGUIManager.HasBlockingUI())
        {
            return;
        }
        
        //Fuel tank is already full
        if (farmData.Fuel >= farmData.maxFuelCapacity)
        {
            return;
        }
        //needed liters to full
        float neededFuel = farmData.maxFuelCapacity - farmData.Fuel;

        //max Fuel according max money
        float maxFuel = PlayerEconomyManager.data.GetMoneyAmount() / fuelCostPerLiter;
        // Negative money would give negative litres, so it is clamped to zero.
        maxFuel = maxFuel < 0 ? 0 : maxFuel;

        if (maxFuel <= 0)
        {
            //not enough money
            return;
        }

        //refueling
        int refueledFuel = 0; //total sum of refueled liters, needed for the notification
        int notifiedCost = 0;//total sum of cost, needed for the notification
        // If money covers only part of the gap, only what can be paid for is bought; for example,
        // 2 of 5 litres for 2000.
        if (maxFuel < neededFuel)
        {
            //refueling with max of money
            farmData.Fuel += maxFuel;
            totalCost = (maxFuel) * fuelCostPerLiter;
            // The cost is rounded up, so a part litre is charged as a whole unit.
            PlayerEconomyManager.PerformPurchase(Mathf.CeilToInt(totalCost), 
                PlayerTransactionType.FuelCost, false);
            refueledFuel = Mathf.RoundToInt(maxFuel);
            notifiedCost = Mathf.CeilToInt(totalCost);
        }
        else
        {
            //refueling with needed gas
            totalCost = (neededFuel) * fuelCostPerLiter;
            PlayerEconomyManager.PerformPurchase(Mathf.CeilToInt(totalCost), 
                PlayerTransactionType.FuelCost, false);
            farmData.Fuel += neededFuel;
            refueledFuel = Mathf.RoundToInt(neededFuel);
            notifiedCost = Mathf.CeilToInt(totalCost);
        }

        NotificationData notificationData = new NotificationData()
        {
            titleKey = TSLocalization.GetTranslation("fuel_farmtankrefilled_title"),
            messageKey = TSLocalization.GetTranslation("fuel_farmtankrefilled_message"),
            messageData = new[] { refueledFuel.ToString(), notifiedCost.ToString() },
            timeoutAutomaticallyAfterSeconds = 5f
        };

        NotificationsManager.ShowNotification(notificationData);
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
