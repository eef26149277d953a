/*
 * Data-sheet model for trading post rows, with only base lookup behaviour.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataTradingPostModel", fileName = "New DataTradingPostModel")]
public class DataTradingPostModel : BaseDataSheetModel<DataTradingPost>
{
}
