/*
 * Holds the prefab name for one moveable object row.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataMoveableObject", fileName = "New DataMoveableObject")]
public class DataMoveableObject : BaseDataSheetHandle
{
    public string prefabName;
}
