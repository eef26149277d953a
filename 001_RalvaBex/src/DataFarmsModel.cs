/*
 * Holds farm rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataFarmsModel", fileName = "New DataFarmsModel")]
public class DataFarmsModel : BaseDataSheetModel<DataFarms>
{

}
