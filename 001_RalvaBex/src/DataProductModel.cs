/*
 * Translates a farm storage type into the id of its product row.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataProductModel", fileName = "New DataProductModel")]
public class DataProductModel : BaseDataSheetModel<DataProduct>
{
	public string GetIdByStorageType(FarmStorageType storageType)
	{
		switch (storageType)
		{
			// Seeds, Fertilizer, Pesticide and any unlisted type return an empty string, so these
			// types map to no product row id.
			case FarmStorageType.Seeds:		return string.Empty;
			case FarmStorageType.Fertilizer:return string.Empty;
			case FarmStorageType.Pesticide:	return string.Empty;
			case FarmStorageType.Wheat:		return "PROD_WHEAT";
			case FarmStorageType.Barley:	return "PROD_BARLEY";
			case FarmStorageType.Rye:		return "PROD_RYE";
			case FarmStorageType.Canola:	return "PROD_CANOLA";
			case FarmStorageType.Corn:		return "PROD_CORN";
			case FarmStorageType.Grass:		return "PROD_GRASS";
			default:						return string.Empty;
		}
	}
}
