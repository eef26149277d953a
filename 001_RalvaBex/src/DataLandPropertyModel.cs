/*
 * Holds land property rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataLandPropertyModel", fileName = "New DataLandPropertyModel")]
public class DataLandPropertyModel : BaseDataSheetModel<DataLandProperty>
{

}
