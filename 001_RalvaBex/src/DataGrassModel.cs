/*
 * Holds grass rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataGrassModel", fileName = "New DataGrassModel")]
public class DataGrassModel : BaseDataSheetModel<DataGrass>
{

}
