/*
 * A string options picker that shows the current entry through a localized text field. When its
 * list is a language list, detected by the first entry, it turns on right-to-left text for one
 * language name.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SettingsOptionPicker : OptionsPicker<string>
{
    [SerializeField]
    private TextMeshProUGUI textCurrent;

    private bool isLanguageOptionPicker;

    public void Initialize(string[] settingOptions, int index = 0)
    {
        if(settingOptions.Length > 0)
        {
            // The list counts as a language list only when its first entry is exactly "English
            // (US)".
            isLanguageOptionPicker = settingOptions[0] == "English (US)";
        }
        else
        {
            isLanguageOptionPicker = false;
        }

        UpdateLanguageRTL();
        base.Initialize(new List<string>(settingOptions), index);
        GUIUtil.SetTextLocalization(textCurrent, settingOptions[index]);
    }

    protected override void OptionChanged(string option, int index)
    {
        UpdateLanguageRTL();
        GUIUtil.SetTextLocalization(textCurrent, option);
    }

    public void SetCustomSelectedState(bool state)
    {
        // Sets the base picker's selected flag directly, so the table cell can mirror row
        // selection.
        selected = state;
    }

    private void UpdateLanguageRTL()
    {
        if(isLanguageOptionPicker)
        {
            textCurrent.isRightToLeftText = ShownOption == "العربية";
        }
        else
        {
            textCurrent.isRightToLeftText = false;
        }
    }
}
