/*
 * Reads each pen's storage capacities and animal type by pen id, and maps each animal type to its
 * fixed pen row.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataPenModel", fileName = "New DataPenModel")]
public class DataPenModel : BaseDataSheetModel<DataPen>
{
	/// <summary>
	/// These getters dereference the GetById result directly, so the id must exist in the sheet.
	/// </summary>
	public AnimalType GetAnimalTypeById(string identifier)
	{
		DataPen pen = GetById(identifier);
		return pen.Type;
	}

	public float GetMaxWaterById(string identifier)
	{
		DataPen pen = GetById(identifier);
		return pen.maxStorageWater;
	}

	public float GetMaxFoodById(string identifier)
	{
		DataPen pen = GetById(identifier);
		return pen.maxStorageFood;
	}

	public float GetMaxManureById(string identifier)
	{
		DataPen pen = GetById(identifier);
		return pen.maxStorageManure;
	}

	public float GetMaxSlurryById(string identifier)
	{
		DataPen pen = GetById(identifier);
		return pen.maxStorageSlurry;
	}

	/// <summary>
	/// Four animal types map to fixed pen ids; any other value returns null.
	/// </summary>
	public DataPen GetByAnimalType(AnimalType type)
	{
		switch (type)
		{
			case AnimalType.Chicken: return GetById("Pen_Chickens");
			case AnimalType.Cow: return GetById("Pen_Cows");
			case AnimalType.Pig: return GetById("Pen_Pigs");
			case AnimalType.Sheep: return GetById("Pen_Sheep");
			default: return null;
		}
	}
}
