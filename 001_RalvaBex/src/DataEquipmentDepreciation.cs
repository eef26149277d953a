/*
 * Holds multipliers that DataVehicleModel applies to vehicle price and maintenance.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataEquipmentDepreciation", fileName = "New DataEquipmentDepreciation")]
public class DataEquipmentDepreciation : BaseDataSheetHandle
{
    public float maintenance;
    public float selling;
}
