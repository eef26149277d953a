/*
 * Data-sheet model for weather effect rows, with only base lookup behaviour.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataWeatherEffectModel", fileName = "New DataWeatherEffectModel")]
public class DataWeatherEffectModel : BaseDataSheetModel<DataWeatherEffect>
{
}
