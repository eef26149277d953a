/*
 * Simulates one livestock pen in the scene over game time. SetupPenData links the component to its
 * sheet rows and its saved PenData, subscribes to the hourly and daily time events, and pushes the
 * current values to listeners. Each game hour updates health, deaths, food and water use, manure
 * and slurry output and produce, and each game day pays out the stored produce. The public methods
 * add food, water and animals, or move manure and slurry into a FarmStorage, and raise the
 * matching change events. The nested ProductionRateCalculator scales produce output by health band
 * using rates read from the settings sheet.
 */
using UnityEngine;
using IdentifierExtensions;
using LinqExtensions;
using System.Globalization;	
using UnityEngine.Serialization;
using System;

public class PenObject : MonoBehaviour
{
    [SerializeField] string penIdentifier;
    [SerializeField] MapMarker mapMarker;
    [SerializeField] GameObject livestockModelContainer;
    DataPen penSheetData;
    DataLivestock livestockSheetData;
    PenData penData;

    ProductionRateCalculator productionRateCalculator;

    public string PenIdentifier { get {return penIdentifier;} }

    public delegate void PenObjectEvent(double newValue);
    public event PenObjectEvent OnFoodChanged;
    public event PenObjectEvent OnWaterChanged;
    public event PenObjectEvent OnManureChanged;
    public event PenObjectEvent OnSlurryChanged;
    public event PenObjectEvent OnLivestockAmountChanged;

    void Awake()
    {
        productionRateCalculator = new ProductionRateCalculator();
    }

    /// <summary>
    /// Has to run before any hourly or daily event reaches this component, because UpdatePenState
    /// and OnGameDayEvent read penData and livestockSheetData.
    /// </summary>
    public void SetupPenData(DataPen penSheetData, PenData penData)
    {
        this.penSheetData = penSheetData;

        livestockSheetData = DataSheet.LivestockModel.GetByType(this.penSheetData.Type);
        this.penData = penData;

        SingleSceneSingleton<TimeManager>.Instance.OnGameHourEvent += OnGameHourEvent;
        SingleSceneSingleton<TimeManager>.Instance.OnGameDayEvent += OnGameDayEvent;

        GUIUtil.SetActive(livestockModelContainer, penData.CurrentAnimalCount >0);

        // Subscribed before the triggers below, so the initial animal count already sets the
        // marker's state.
        OnLivestockAmountChanged += EnableMarker;
        TriggerOnFoodChanged();
        TriggerOnWaterChanged();
        TriggerOnManureChanged();
        TriggerOnSlurryChanged();
        TriggerOnLiveStockAmountChanged();
    }

    void OnDestroy()
    {
        // Skips unsubscribing when the TimeManager has already been destroyed, which can happen
        // during scene teardown.
        if (!SingleSceneSingleton<TimeManager>.Exists)
        {
            return;
        }

        SingleSceneSingleton<TimeManager>.Instance.OnGameHourEvent -= OnGameHourEvent;
        SingleSceneSingleton<TimeManager>.Instance.OnGameDayEvent -= OnGameDayEvent;
    }

    void UpdateMapMarker()
    {
        if (penData == null || !SingleSceneSingleton<FarmGroupsManager>.Exists)
        {
            return;
        }

        var farmGroup = SingleSceneSingleton<FarmGroupsManager>.Instance.GetPlayerFarmGroup();

        // Compares the objects themselves, so the marker is only shown when the player's farm
        // group holds this exact PenData instance.
        if (farmGroup == null || farmGroup.GetPenData(penData.identifier) != penData)
        {
            mapMarker.enabled = false;
        }
        else
        {
            mapMarker.enabled = true;
        }
    }

    /// <summary>
    /// Shows the marker while the pen has animals and hides it once the count drops to 0.
    /// </summary>
    void EnableMarker(double newValue)
    {
        if (!mapMarker.enabled && newValue > 0)
        {
            mapMarker.enabled = true;
        }
        else if (mapMarker.enabled && newValue <= 0)
        {
            mapMarker.enabled = false;
        }
    }

    /// <summary>
    /// Runs one update per elapsed hour and passes true only on the last one; for example, 3 hours
    /// gives two updates with false and then one with true.
    /// </summary>
    void OnGameHourEvent(int hours)
    {
        while (hours-- > 1)
        {
            UpdatePenState(false);
        }

        UpdatePenState(true);
    }

    void OnGameDayEvent(int days)
    {
        // pay player
        if (this.penData.produceAmount > 0)
        {
            float multi = this.penData.produceAmount * this.livestockSheetData.producePrice;
            var economyManager = SingleSceneSingleton<PlayerEconomyManager>.Instance;
            economyManager.AddMoney(Mathf.RoundToInt(multi), PlayerTransactionType.Other);

            this.penData.produceAmount = 0;
        }
    }

    /// <summary>
    /// Health changes before consumption, so the bad-state check sees the food, water, manure and
    /// slurry levels left by the previous hour.
    /// </summary>
    void UpdatePenState(bool showUserNotifications)
    {
        if (this.penData.CurrentAnimalCount == 0)
        {
            return;
        }

        if (this.penData.IsPenInBadState)
        {
            // Health loss scales with the number of animals, and the HealthPoints setter keeps the
            // result at 0 or above.
            this.penData.HealthPoints -= this.livestockSheetData.decreaseHealthRate * this.penData.CurrentAnimalCount;
            if (this.penData.HealthPoints <= 0)
            {
                // At zero health the timer counts down once per bad hour, and one animal dies when
                // it reaches 0. For example, with TotalHoursToDie of 3, the animal dies on the
                // fourth bad hour at zero health, and the timer then restarts.
                if (this.penData.CurrentHoursUntilDeath <= 0)
                {
                    this.penData.CurrentAnimalCount--;
                    this.penData.CurrentHoursUntilDeath = this.penData.TotalHoursToDie;
                }
                else
                {
                    this.penData.CurrentHoursUntilDeath--;
                }
            }
        }
        else
        {
            this.penData.HealthPoints += this.livestockSheetData.increaseHealthRate * this.penData.CurrentAnimalCount;
            // Any good hour resets the death countdown to the full value.
            this.penData.CurrentHoursUntilDeath = this.penData.TotalHoursToDie;
        }
        GUIUtil.SetActive(livestockModelContainer, penData.CurrentAnimalCount > 0);

        // calculate production
        this.penData.Water -= this.livestockSheetData.waterConsumption * this.penData.CurrentAnimalCount;
        this.penData.Food -= this.livestockSheetData.foodConsumption * this.penData.CurrentAnimalCount;
        this.penData.Manure += this.livestockSheetData.manureProduction * this.penData.CurrentAnimalCount;
        this.penData.Slurry += this.livestockSheetData.slurryProduction * this.penData.CurrentAnimalCount;
        TriggerOnFoodChanged();
        TriggerOnWaterChanged();
        TriggerOnManureChanged();
        TriggerOnSlurryChanged();
        TriggerOnLiveStockAmountChanged();

        // Uses the health left after this hour's update.
        this.penData.produceAmount += GetTotalProduceProductionPerHour();
    }

    public float GetTotalProduceProductionPerHour()
    {
        // The per-animal rate is scaled by the health band and then multiplied by the animal
        // count.
        float produceProductionPerHour = this.productionRateCalculator.CalculateProductionValue(this.livestockSheetData.produceProduction, this.penData.HealthPercentage);
        return produceProductionPerHour * this.penData.CurrentAnimalCount;
    }

    public float GetTotalProduceProductionPerDay()
    {
        float produceProductionPerHour = this.productionRateCalculator.CalculateProductionValue(this.livestockSheetData.produceProduction, this.penData.HealthPercentage);
        return (produceProductionPerHour * this.penData.CurrentAnimalCount) * 24;
    }

    public PenData GetPenData()
    {
        return this.penData;
    }

    public int AddFood(int amount)
    {
        // Free space is rounded up to whole units, and the Food setter clamps any excess. For
        // example, with a capacity of 100 and 97.5 in the pen, adding 5 stores 3, the setter caps
        // food at 100, and 2 is returned.
        int maxAmount = Mathf.CeilToInt((float)(this.penData.MaxFoodCapacity - this.penData.Food));
        if (amount > maxAmount)
        {
            this.penData.Food += maxAmount;
            TriggerOnFoodChanged();
            return amount - maxAmount;
        }

        this.penData.Food += amount;
        TriggerOnFoodChanged();
        return 0;
    }

    public int AddWater(int amount)
    {
        int maxAmount = Mathf.CeilToInt((float)(this.penData.MaxWaterCapacity - this.penData.Water));
        if (amount > maxAmount)
        {
            this.penData.Water += maxAmount;
            TriggerOnWaterChanged();
            return amount - maxAmount;
        }

        this.penData.Water += amount;
        TriggerOnWaterChanged();
        return 0;
    }

    public void MoveManureToStorage(FarmStorage attachmentStorage)
    {
        // AddStorageLiter returns the liters that did not fit, so the pen keeps the remainder; for
        // example, 50 manure with 30 liters free leaves 20 in the pen.
        this.penData.Manure = attachmentStorage.AddStorageLiter(FarmStorageType.Manure, this.penData.Manure);
        TriggerOnManureChanged();
    }

    public void MoveSlurryToStorage(FarmStorage attachmentStorage)
    {
        this.penData.Slurry = attachmentStorage.AddStorageLiter(FarmStorageType.Slurry, this.penData.Slurry);
        TriggerOnSlurryChanged();
    }

    public void AddAnimalsToPen(int amount)
    {
        // The count is raised first because the HealthPoints setter caps health at the per-animal
        // maximum times the current count.
        this.penData.CurrentAnimalCount += amount;
        this.penData.HealthPoints += livestockSheetData.initialHealth * amount;
        TriggerOnLiveStockAmountChanged();
    }

    public void RemoveAnimalsFromPen(int amount)
    {
        // The average is taken before the count drops; for example, 4 animals with 200 health
        // gives 50 each, and removing 1 leaves 3 animals with 150.
        float avrHealthPerAnimal = this.penData.HealthPoints / this.penData.CurrentAnimalCount;
        this.penData.CurrentAnimalCount -= amount;
        this.penData.HealthPoints -= avrHealthPerAnimal * amount;
        TriggerOnLiveStockAmountChanged();

    }

    private void TriggerOnFoodChanged()
    {
        if (OnFoodChanged != null)
        {
            OnFoodChanged(this.penData.Food);
        }
    }

     private void TriggerOnWaterChanged()
     {
        if (OnWaterChanged != null)
        {
            OnWaterChanged(this.penData.Water);
        }
     }

     private void TriggerOnManureChanged()
     {
         if (OnManureChanged != null)
         {
             OnManureChanged(this.penData.Manure);
         }
     }

     private void TriggerOnSlurryChanged()
     {
         if (OnSlurryChanged != null)
         {
             OnSlurryChanged(this.penData.Slurry);
         }
     }

    private void TriggerOnLiveStockAmountChanged()
    {
        if (OnLivestockAmountChanged != null)
        {
            OnLivestockAmountChanged(this.penData.CurrentAnimalCount);
        }
    }

    /// <summary>
    /// Reads four ascending percentages from the settings sheet, and each one serves as both a
    /// health cutoff and the production percentage paid below that cutoff.
    /// </summary>
    public class ProductionRateCalculator
    {
        // none -low -medium - high
        float rateNone;
        float rateLow;
        float rateMedium;
        float rateHigh;

        public ProductionRateCalculator()
        {
            string baseData = DataSheet.SettingsModel.TryGetValueString("livestock_produce_production_rates");
            var splittedString = baseData.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);

            // With the wrong number of values all four rates stay 0, so a health of 0 gives no
            // produce and any higher health gives full production.
            if (splittedString.Length != 4)
            {
                Debug.LogError("unexpected amount of rates! " + splittedString.Length);
                return;
            }
            _ = float.TryParse(splittedString[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rateNone);
            _ = float.TryParse(splittedString[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rateLow);
            _ = float.TryParse(splittedString[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rateMedium);
            _ = float.TryParse(splittedString[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rateHigh);
        }

        /// <summary>
        /// For example, with rates of 0, 25, 50 and 75, a health of 40 falls in the third band and
        /// gives half the original production, and any health above 75 gives the full amount.
        /// </summary>
        public float CalculateProductionValue(float originalProduction, float healthPercentage)
        {
            if (healthPercentage <= rateNone)
            {
                return originalProduction * (rateNone / 100);
            }
            else if (healthPercentage <= rateLow)
            {
                return originalProduction * (rateLow / 100);
            }
            else if (healthPercentage <= rateMedium)
            {
                return originalProduction * (rateMedium / 100);
            }
            else if (healthPercentage <= rateHigh)
            {
                return originalProduction * (rateHigh / 100);
            }

            return originalProduction;
        }
    }
}
