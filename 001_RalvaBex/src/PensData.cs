/*
 * Holds the saved state of every pen and merges in the fixed per-pen settings from the data
 * sheets. SetDatasheetData creates an entry for each sheet pen that has none and fills in the
 * capacities, which are not serialized and so must be set again after every load. PenData stores
 * health, water, food, manure, slurry and animal count in serialized backing fields. Its property
 * setters clamp each value between 0 and its capacity, and its read-only properties report fill
 * fractions and whether the pen is in a bad state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PensData
{
    public List<PenData> pensData = new List<PenData>();

    /// <summary>
    /// Saved entries that match no sheet pen are left as they are, and their capacities stay 0.
    /// </summary>
    public void SetDatasheetData()
    {
        foreach(DataPen pen in DataSheet.PenModel.data)
        {
            PenData penData = pensData.Find((i) => i.identifier.Equals(pen.identifier));
            if(penData == null)
            {
                penData = new PenData();
                penData.identifier = pen.identifier;
                pensData.Add(penData);
            }

            penData.AnimalType = pen.Type;
            penData.MaxWaterCapacity = pen.maxStorageWater;
            penData.MaxFoodCapacity = pen.maxStorageFood;
            penData.MaxManureCapacity = pen.maxStorageManure;
            penData.MaxSlurryCapacity = pen.maxStorageSlurry;
            penData.MaxAnimalCapacity = pen.maxAnimals;
            penData.MaxHealthPointsForAnimal = DataSheet.LivestockModel.GetMaxHealthForAnimal(pen.Type);

            // Saved before the overwrite so that a change in the sheet value can be applied to a
            // countdown already in progress.
            int prevTotalHoursToDie = penData.TotalHoursToDie;

            penData.TotalHoursToDie = DataSheet.LivestockModel.GetHoursToDieForAnimal(pen.Type);

            // A previous value of 0 means a new or never-initialised entry, so the countdown
            // starts full. Otherwise it shifts by the difference; for example, with 4 of 10 hours
            // left and a new total of 12, 6 hours are left.
            if (prevTotalHoursToDie == 0)
            {
                penData.CurrentHoursUntilDeath = penData.TotalHoursToDie;
            }
            else
            {
                penData.CurrentHoursUntilDeath += penData.TotalHoursToDie - prevTotalHoursToDie;
            }
        }
    }
}

[Serializable]
public class PenData
{
    public string identifier;
    /// <summary>
    /// Produce gathered by the hourly updates and paid out and reset once per day.
    /// </summary>
    public float produceAmount;
    [NonSerialized]
    public AnimalType AnimalType;
    [NonSerialized]
    public float MaxHealthPointsForAnimal;
    [NonSerialized]
    public double MaxWaterCapacity;
    [NonSerialized]
    public double MaxFoodCapacity;
    [NonSerialized]
    public double MaxManureCapacity;
    [NonSerialized]
    public double MaxSlurryCapacity;
    [NonSerialized]
    public int MaxAnimalCapacity;
    /// <summary>
    /// These private fields are the serialized values, so loading writes them directly and skips
    /// the clamping done by the setters.
    /// </summary>
    [SerializeField]
    private float healthPoints;
    [SerializeField]
    private double water;
    [SerializeField]
    private double food;
    [SerializeField]
    private double manure;
    [SerializeField]
    private double slurry;
    [SerializeField]
    private int currentAnimalCount;

    public int TotalHoursToDie;
    public int CurrentHoursUntilDeath;
  
    public float HealthPoints
    {
        get
        {
            return healthPoints;
        }
        // The cap depends on currentAnimalCount at the time of the call, so the count has to be
        // updated before health; with zero animals, any value is stored as 0.
        set
        {
            var maxHealthForAnimals = MaxHealthPointsForAnimal * currentAnimalCount;
            if (value > maxHealthForAnimals)
            {
                value = maxHealthForAnimals;
            }
            else if (value < 0)
            {
                value = 0;
            }
            healthPoints = value;
        }
    }

    /// <summary>
    /// Returns a value from 0 to 100, unlike the fill fractions below, which run from 0 to 1. For
    /// example, 2 animals with 50 maximum health each and 75 health points give 75, and an empty
    /// pen gives 100.
    /// </summary>
    public float HealthPercentage
    {
        get
        {
            if (currentAnimalCount * MaxHealthPointsForAnimal != 0)
            {
                return (HealthPoints / (currentAnimalCount * MaxHealthPointsForAnimal)) * 100;
            }
            else
            {
                return 100;
            }
        }
    }

    public double Water
    {
        get
        {
            return water;
        }
        // While the capacity is still 0, because SetDatasheetData has not run yet, any positive
        // value is stored as 0.
        set
        {
            if (value > MaxWaterCapacity)
            {
                value = MaxWaterCapacity;
            }
            else if (value < 0)
            {
                value = 0;
            }
            water = value;
        }
    }

    /// <summary>
    /// Fraction from 0 to 1; a capacity of 0 reports a full value of 1.
    /// </summary>
    public double waterPercentage
    {
        get
        {
            if (MaxWaterCapacity != 0)
            {
                return water / MaxWaterCapacity;
            }
            else
            {
                return 1d;
            }
        }
    }

    public double Food
    {
        get
        {
            return food;
        }
        set
        {
            if (value > MaxFoodCapacity)
            {
                value = MaxFoodCapacity;
            }
            else if (value < 0)
            {
                value = 0;
            }
            food = value;
        }
    }

    public double foodPercentage
    {
        get
        {
            if (MaxFoodCapacity != 0)
            {
                return food / MaxFoodCapacity;
            }
            else
            {
                return 1d;
            }
        }
    }

    public double Manure
    {
        get
        {
            return manure;
        }
        set
        {
            if (value > MaxManureCapacity)
            {
                value = MaxManureCapacity;
            }
            else if (value < 0)
            {
                value = 0;
            }
            manure = value;
        }
    }

    public double manurePercentage
    {
        get
        {
            if (MaxManureCapacity != 0)
            {
                return manure / MaxManureCapacity;
            }
            else
            {
                return 1d;
            }
        }
    }

    public double Slurry
    {
        get
        {
            return slurry;
        }
        set
        {
            if (value > MaxSlurryCapacity)
            {
                value = MaxSlurryCapacity;
            }
            else if (value < 0)
            {
                value = 0;
            }
            slurry = value;
        }
    }

    public double slurryPercentage
    {
        get
        {
            if (MaxSlurryCapacity != 0)
            {
                return slurry / MaxSlurryCapacity;
            }
            else
            {
                return 1d;
            }
        }
    }

    public int CurrentAnimalCount
    {
        get
        {
            return currentAnimalCount;
        }
        // Clamped to MaxAnimalCapacity, so extra animals beyond the capacity are dropped without
        // any notice.
        set
        {
            if (value > MaxAnimalCapacity)
            {
                value = MaxAnimalCapacity;
            }
            else if (value < 0)
            {
                value = 0;
            }
            currentAnimalCount = value;
        }
    }

    public double animalPercentage
    {
        get
        {
            if (MaxAnimalCapacity != 0)
            {
                return (double)currentAnimalCount / (double)MaxAnimalCapacity;
            }
            else
            {
                return 1d;
            }
        }
    }

    /// <summary>
    /// A pen is in a bad state when water or food is empty, or manure or slurry is at capacity; a
    /// capacity of 0 switches off that resource's check.
    /// </summary>
    public bool IsPenInBadState
    {
        get
        {

            if ((Water <= 0 && MaxWaterCapacity > 0) || ((Food <= 0) && MaxFoodCapacity > 0))
            {
                return true;
            }

            if (MaxManureCapacity > 0 && Manure >= MaxManureCapacity)
            {
                return true;
            }

            if (MaxSlurryCapacity > 0 && Slurry >= MaxSlurryCapacity)
            {
                return true;
            }

            return false;
        }
    }
}
