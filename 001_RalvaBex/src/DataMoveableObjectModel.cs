/*
 * Returns the prefab name of a moveable object row, or null when no row has the given id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataMoveableObjectModel", fileName = "New DataMoveableObjectModel")]
public class DataMoveableObjectModel : BaseDataSheetModel<DataMoveableObject>
{
	public string GetPrefabNameById(string identifier)
	{
		DataMoveableObject attachment = GetById(identifier);

		if (attachment != null)
		{
			return attachment.prefabName;
		}

		return null;
	}
}
