/*
 * Returns the usage value of a land operation row, or 0 when no row has the given id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataLandOperationModel", fileName = "New DataLandOperationModel")]
public class DataLandOperationModel : BaseDataSheetModel<DataLandOperation>
{
	public float GetUsage(string identifier)
	{
		DataLandOperation landOperation = GetById(identifier);

		if (landOperation == null)
		{
			return 0.0f;
		}

		return landOperation.usage;
	}
}
