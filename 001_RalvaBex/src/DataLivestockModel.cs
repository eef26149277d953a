/*
 * Maps animal types to livestock rows, and derives health caps, hours to die and health-scaled buy
 * and sell prices.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataLivestockModel", fileName = "New DataLivestockModel")]
public class DataLivestockModel : BaseDataSheetModel<DataLivestock>
{
	/// <summary>
	/// Only the four listed animal types have row ids; any other value returns null.
	/// </summary>
	public DataLivestock GetByType(AnimalType type)
	{
		switch (type)
		{
			case AnimalType.Chicken: return GetById("LS_Chicken");
			case AnimalType.Cow: return GetById("LS_Cow");
			case AnimalType.Pig: return GetById("LS_Pig");
			case AnimalType.Sheep: return GetById("LS_Sheep");
			default: return null;
		}
	}

	public float GetMaxHealthForAnimal(AnimalType type)
	{
		DataLivestock dataLivestock = GetByType(type);
		return dataLivestock.maxHealth;
	}

	public int GetHoursToDieForAnimal(AnimalType type)
	{
		DataLivestock dataLivestock = GetByType(type);
		return dataLivestock.hoursToDie;
	}

	/// <summary>
	/// Interpolates linearly across buyPriceRange, with health as a percentage. A range of 100-300
	/// at 50% gives 200, and 0% gives the minimum. The result is truncated to int.
	/// </summary>
	public int GetBuyPriceForAnimal(string identifier, float healthPercentage)
	{
		DataLivestock livestock = GetById(identifier);

		float minPrice = livestock.buyPriceRange[0];
		float maxPrice = livestock.buyPriceRange[1];

		float buyPrice = ((maxPrice - minPrice) * (healthPercentage / 100.0f)) + minPrice;

		return (int)buyPrice;
	}

	/// <summary>
	/// Uses the same interpolation over sellPriceRange: a range of 40-80 at 25% gives 50.
	/// </summary>
	public int GetSellPriceForAnimal(string identifier, float healthPercentage)
	{
		DataLivestock livestock = GetById(identifier);

		float maxPrice = livestock.sellPriceRange[1];
		float minPrice = livestock.sellPriceRange[0];

		float sellPrice = ((maxPrice - minPrice) * (healthPercentage / 100.0f)) + minPrice;

		return (int)sellPrice;
	}
}
