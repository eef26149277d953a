/*
 * Holds difficulty rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataDifficultyModel", fileName = "New DataDifficultyModel")]
public class DataDifficultyModel : BaseDataSheetModel<DataDifficulty>
{

}
