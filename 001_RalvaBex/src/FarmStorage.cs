/*
 * Tracks how many liters of each FarmStorageType a storage holds against a single capacity that
 * all types share. storageInUse is a running total that the add and remove methods keep equal to
 * the sum of the entries. Amounts given in product units are converted through the product sheet's
 * unitsPerLiter. Every successful add or remove raises onFarmStorageChanged with the updated
 * entry. Because maxStorage is not serialized, SetStorage has to be called after loading to
 * restore the capacity and recount the total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IdentifierExtensions;	
using LinqExtensions;

public static class FarmStorageTypeExtensions
{
    /// <summary>
    /// Corn maps to Maize, and any storage type without a crop counterpart maps to None.
    /// </summary>
    public static FieldCropType GetFieldCropType(this FarmStorageType storageType)
    {
        switch (storageType)
        {
            case FarmStorageType.Barley:
                {
                    return FieldCropType.Barley;
                }
            case FarmStorageType.Canola:
                {
                    return FieldCropType.Canola;
                }
            case FarmStorageType.Grass:
                {
                    return FieldCropType.Grass;
                }
            case FarmStorageType.Corn:
                {
                    return FieldCropType.Maize;
                }
            case FarmStorageType.Rye:
                {
                    return FieldCropType.Rye;
                }
            case FarmStorageType.Wheat:
                {
                    return FieldCropType.Wheat;
                }
        }
        return FieldCropType.None;

    }
}
[Serializable]
public struct FarmStorageTypeInfo : IComparable<FarmStorageTypeInfo>
{
    public FarmStorageType StorageType;
    public double Amount;

    public FarmStorageTypeInfo(FarmStorageType storageType, double amount)
    {
        this.StorageType = storageType;
        this.Amount = amount;
    }

    /// <summary>
    /// Orders entries by descending Amount, so sorting a list puts the fullest type first.
    /// </summary>
    public int CompareTo(FarmStorageTypeInfo otherStorage)
    {
        if (this.Amount > otherStorage.Amount)
        {
            return -1;
        }
        else if (this.Amount < otherStorage.Amount)
        {
            return 1;
        }
        return 0;
    }
}

[Serializable]
public class FarmStorage
{
	public delegate void FarmStorageEvent(FarmStorage source, FarmStorageTypeInfo storageInfo);
	public event FarmStorageEvent onFarmStorageChanged;

    /// <summary>
    /// This field is not serialized, so the capacity only comes back through SetStorage.
    /// </summary>
    protected double maxStorage; //liter
	[SerializeField] protected double storageInUse;

    [SerializeField] protected List<FarmStorageTypeInfo> storages = new List<FarmStorageTypeInfo>();
    protected FarmStorageType lastAddedType = FarmStorageType.Wheat;

	/// <summary>
	/// Recounts the total from the entries; for example, entries of 30 and 20 liters give a
	/// storageInUse of 50.
	/// </summary>
	public void SetStorage(double maxStorage) {
		this.maxStorage = maxStorage;
		this.storageInUse = 0;
		foreach (var storage in storages)
		{
			this.storageInUse += storage.Amount;
		}
	}

    /// <summary>
    /// If several entries share the type, the last one wins; with no match it returns a default
    /// struct whose Amount is 0.
    /// </summary>
    public FarmStorageTypeInfo GetStorageTypeInfo(FarmStorageType type)
    {
        var info = new FarmStorageTypeInfo();
        for (int i = 0; i < storages.Count; i++) {
            if (storages[i].StorageType == type) {
                info = storages[i];
            }
        }
        return info;
    }


    /// <summary>
    /// Replaces the list without raising onFarmStorageChanged.
    /// </summary>
    public void ClearStorage() {
        storages = new List<FarmStorageTypeInfo>();
        this.storageInUse = 0;
    }

    public double GetMaxStorage()
    {
        return maxStorage;
    }

    public double GetStorageLitersRemaining()
    {
        return maxStorage - storageInUse;
    }

    /// <summary>
    /// Uses the shared free space for the given type's unit rate and truncates the result; for
    /// example, 12.5 free liters at 4 units per liter gives 50.
    /// </summary>
    public int GetStorageAmountRemaining(FarmStorageType storageType)
    {
        var prod = DataSheet.ProductModel.GetById(storageType.GetIdentifier());
        int multi = prod.unitsPerLiter;

        return (int) ((maxStorage - storageInUse) * multi);
    }

    /// <summary>
    /// A call with no argument resolves to the parameterless overload below, which drops zero
    /// entries, while passing 0 explicitly keeps them.
    /// </summary>
    public List<FarmStorageTypeInfo> GetStorages(double literThreshhold = 0)
    {
        // Filters a copy, so callers never get the internal list.
        return new List<FarmStorageTypeInfo>(storages).WhereSafeList((i) => i.Amount >= literThreshhold);
    }

    public List<FarmStorageTypeInfo> GetStorages()
    {
        return new List<FarmStorageTypeInfo>(storages).WhereSafeList((i) => i.Amount > 0);
    }

    /// <summary>
    /// Returns every value of the enum; subclasses narrow this.
    /// </summary>
    public virtual List<FarmStorageType> GetAllowedStorageTypes()
    {
        var values = new List<FarmStorageType>();
        foreach (var type in Enum.GetValues(typeof(FarmStorageType)))
        {
            values.Add((FarmStorageType)type);
        }

        return values;
    }

    public virtual List<FarmStorageType> GetTypesInStorage(double literThreshhold = 0)
    {
        List<FarmStorageType> typesInStorage = new List<FarmStorageType>();
        foreach(var info in storages)
        {
            if(info.Amount >= literThreshhold)
            {
                typesInStorage.Add(info.StorageType);
            }
        }
        return typesInStorage;
    }

    public virtual List<FarmStorageType> GetTypesInStorage()
    {
        List<FarmStorageType> typesInStorage = new List<FarmStorageType>();
        foreach(var info in storages)
        {
            if(info.Amount > 0)
            {
                typesInStorage.Add(info.StorageType);
            }
        }
        return typesInStorage;
    }

    /// <summary>
    /// Asks for a full capacity's worth of liters, but AddStorageLiter caps it at the remaining
    /// free space.
    /// </summary>
    public void AddCompleteFill(FarmStorageType storageType)
    {
        this.AddStorageLiter(storageType, this.maxStorage);
    }

    /// <summary>
    /// Returns the liters that did not fit. For example, with 100 max, 80 in use and 30 added, 20
    /// are stored and 10 are returned.
    /// </summary>
    public virtual double AddStorageLiter(FarmStorageType storageType, double amountLiter)
    {
        int index = storages.FindIndex((i) => i.StorageType == storageType);
        // A zero entry is created before the space check, so the type gets an entry even when
        // nothing fits.
        if (index == -1)
		{
			index = storages.Count;
			storages.Add(new FarmStorageTypeInfo(storageType, 0));
		}

        double availableLiter = GetStorageLitersRemaining();
        FarmStorageTypeInfo storageInfo = storages[index];

        if (amountLiter <= availableLiter)
		{
			storageInUse += amountLiter;
			storageInfo.Amount += amountLiter;
			storages[index] = storageInfo;
			TriggerOnFarmStorageChanged(storages[index]);
            lastAddedType = storageType;

            return 0;
		}
		
		storageInUse += availableLiter;
		storageInfo.Amount += availableLiter;
		storages[index] = storageInfo;
		TriggerOnFarmStorageChanged(storages[index]);
        lastAddedType = storageType;

        return amountLiter - availableLiter;
    }

    public FarmStorageType GetLastAddedType()
    {
        return lastAddedType;
    }

    /// <summary>
    /// Public so that other code can re-raise the event for an entry.
    /// </summary>
    public void TriggerOnFarmStorageChanged(FarmStorageTypeInfo storageInfo)
	{
		if (this.onFarmStorageChanged != null)
		{
			onFarmStorageChanged(this, storageInfo);
		}
	}

    /// <summary>
    /// Works in product units. For example, at 2 units per liter with 10 free liters, adding 30
    /// units stores 10 liters and returns 10 units.
    /// </summary>
    public virtual double AddStorageAmount(FarmStorageType storageType, double amount) {
        var data = DataSheet.ProductModel.GetById(storageType.GetIdentifier());
        int multi = data.unitsPerLiter;
        int availableAmount = GetStorageAmountRemaining(storageType);

        if (amount <= availableAmount)
        {
            AddStorageLiter(storageType, amount / multi);
            return 0;
        }

        AddStorageLiter(storageType, (double)availableAmount / multi);
        return amount - availableAmount;
    }

    /// <summary>
    /// Removes all of the amount or nothing: it returns false, without raising the event, when the
    /// type is missing or holds less than the amount.
    /// </summary>
    public bool TryRemoveStorageLiter(FarmStorageType storageType, double amount)
	{
		int index = storages.FindIndex((i) => i.StorageType == storageType);
		if (index == -1)
		{
			return false;
		}

		var storageInfo = storages[index];
		if (storageInfo.Amount < amount)
		{
			return false;
		}

		storageInfo.Amount -= amount;

		this.storageInUse -= amount;
		storages[index] = storageInfo;

		TriggerOnFarmStorageChanged(storages[index]);
		return true;
	}

    /// <summary>
    /// Converts units to liters before removing; for example, 10 units at 4 units per liter removes
    /// 2.5 liters.
    /// </summary>
    public bool TryRemoveStorageAmount(FarmStorageType storageType, int amount)
    {
        var data = DataSheet.ProductModel.GetById(storageType.GetIdentifier());
        int multi = data.unitsPerLiter;
        double literRequired = (double)amount / (double)multi;

        return TryRemoveStorageLiter(storageType, literRequired);
    }

    public double GetStorageLiter()
    {
        return this.storageInUse;
    }

    public FarmStorageType GetMostUsedType()
    {
        // Starting at -1 lets an entry holding 0 still win; with no entries the result is Wheat.
        double amount = -1;
        FarmStorageType type = FarmStorageType.Wheat;
        for (int i = 0; i < storages.Count; i++) {
            if (storages[i].Amount > amount) {
                amount = storages[i].Amount;
                type = storages[i].StorageType;
            }
        }

        return type;
    }

    public double GetStorageLiter(FarmStorageType storageType)
    {
        int index = storages.FindIndex((i) => i.StorageType == storageType);
		if (index == -1)
		{
			return 0;
		}

        return this.storages[index].Amount;
    }

    /// <summary>
    /// The unit count is truncated; for example, 2.9 liters at 1 unit per liter gives 2.
    /// </summary>
    public int GetStorageAmount(FarmStorageType storageType)
    {
        var prod = DataSheet.ProductModel.GetById(storageType.GetIdentifier());
        int multi = prod.unitsPerLiter;

        int index = storages.FindIndex((i) => i.StorageType == storageType);
        if (index == -1)
        {
            return 0;
        }

        return (int)(this.storages[index].Amount * multi);
    }

    /// <summary>
    /// The margin counts a storage as full when it is nearly full; for example, with 100 max and
    /// 99.995 in use the result is true.
    /// </summary>
    public bool IsFull(double margin = 0.01)
    {
        return this.maxStorage <= this.storageInUse + margin;
    }

    /// <summary>
    /// Exact comparison, so a tiny floating-point remainder left after removals counts as not
    /// empty.
    /// </summary>
    public bool IsEmpty()
    {
        return this.storageInUse == 0;
    }
}
