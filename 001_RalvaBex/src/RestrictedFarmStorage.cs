/*
 * A storage that only accepts the types in its restriction list and returns any other type's whole
 * amount as not stored; GetAllowedStorageTypes reports that same list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RestrictedFarmStorage : FarmStorage
{
	protected List<FarmStorageType> restrictedTypes = new List<FarmStorageType>();

	public RestrictedFarmStorage() : base() {
	}

	public void SetRestriction(List<FarmStorageType> restrictedTypes)
	{
		// Keeps the caller's list object itself, so later changes to that list change what the
		// storage accepts.
		this.restrictedTypes = restrictedTypes;
	}

	public override double AddStorageLiter(FarmStorageType storageType, double amountLiter)
	{
		if (!this.restrictedTypes.Contains(storageType))
		{
			// Reported exactly like overflow, with the whole amount returned as not stored.
			return amountLiter;
		}

		return base.AddStorageLiter(storageType, amountLiter);
	}

	public override double AddStorageAmount(FarmStorageType storageType, double amount)
	{
		if (!this.restrictedTypes.Contains(storageType))
		{
			return amount;
		}

		return base.AddStorageAmount(storageType, amount);
	}

	public override List<FarmStorageType> GetAllowedStorageTypes()
    {
       return this.restrictedTypes;
    }
}
