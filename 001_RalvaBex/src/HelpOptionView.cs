/*
 * Shows a help line for a setting only when the option has a description key and, if the input
 * manager exists, the primary player is using keyboard and mouse; otherwise its container is
 * hidden.
 */
using System;
using TMPro;
using TSInput;
using UnityEngine;

[Serializable]
public class HelpOptionView : SettingsOptionView
{
    public TextMeshProUGUI textHelp;

    public override void SetViewData(SettingsCellData data, bool isRefresh)
    {
        base.SetViewData(data, isRefresh);

        var key = data.GameOptionData.descriptionKey;
        var isShow = !string.IsNullOrEmpty(key);
        if(isShow && TSInputManager.Exists)
        {
            isShow = TSInputManager.Instance.IsPrimaryUsingKeyboardMouse();
        }

        objectContainer.SetActive(isShow);

        if(isShow)
        {
            GUIUtil.SetTextLocalization(textHelp, data.GameOptionData.descriptionKey);
        }
    }
}
