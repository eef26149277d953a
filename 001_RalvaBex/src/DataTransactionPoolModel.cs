/*
 * Data-sheet model for transaction pool rows, with only base lookup behaviour.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataTransactionPoolModel", fileName = "New DataTransactionPoolModel")]
public class DataTransactionPoolModel : BaseDataSheetModel<DataTransactionPool>
{
}
