/*
 * Maps a count of ownership hours to one of five depreciation rows, chosen by id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataEquipmentDepreciationModel", fileName = "New DataEquipmentDepreciationModel")]
public class DataEquipmentDepreciationModel : BaseDataSheetModel<DataEquipmentDepreciation>
{
	public DataEquipmentDepreciation GetByHours(float ownershipHours)
	{
		DataEquipmentDepreciation value = null;

		// Upper bounds are inclusive: 100 hours uses the first row, 100.5 the second, and anything
		// over 400 the last. Negative hours fall in the first row, and a row missing from the
		// sheet yields null.
		if (ownershipHours <= 100)
		{
			value = GetById("EQUIP_LIFE_0-100");
		}
		else if (ownershipHours <= 200)
		{
			value = GetById("EQUIP_LIFE_101-200");
		}
		else if (ownershipHours <= 300)
		{
			value = GetById("EQUIP_LIFE_201-300");
		}
		else if (ownershipHours <= 400)
		{
			value = GetById("EQUIP_LIFE_301-400");
		}
		else
		{
			value = GetById("EQUIP_LIFE_other");
		}

		return value;
	}
}
