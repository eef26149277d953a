/*
 * Holds help category information rows with no extra lookup logic.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataHelpCategoryInformationModel", fileName = "New DataHelpCategoryInformationModel")]
public class DataHelpCategoryInformationModel : BaseDataSheetModel<DataHelpCategoryInformation>
{
}
