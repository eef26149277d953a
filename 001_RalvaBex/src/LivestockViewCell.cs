using TMPro;
using UnityEngine;

/// <summary>
/// A pen type in the livestock grid: the name of the animal it keeps.
/// </summary>
public class LivestockViewCell : SelectableGridViewCell<DataPen>
{
    [SerializeField]
    private TextMeshProUGUI textName;

    public override void Refresh()
    {
        GUIUtil.SetTextLocalization(textName, DataSheet.LivestockModel.GetById("LS_" + data.Type).nameKey);
    }
}
