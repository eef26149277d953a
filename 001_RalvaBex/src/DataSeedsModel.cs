/*
 * Holds seed rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataSeedsModel", fileName = "New DataSeedsModel")]
public class DataSeedsModel : BaseDataSheetModel<DataSeeds>
{

}
