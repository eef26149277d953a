/*
 * Holds field cycle rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataFieldCycleModel", fileName = "New DataFieldCycleModel")]
public class DataFieldCycleModel : BaseDataSheetModel<DataFieldCycle>
{

}
