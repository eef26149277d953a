/*
 * Drives a SettingsOptionPicker for a setting whose choices are fixed or built at runtime. On
 * first setup it caches the raw values and their display labels and opens the picker on the entry
 * that matches the current value. When the picker changes, its shown index is mapped back to the
 * raw value, which is written into the cell data.
 */
using System;
using UnityEngine;

[Serializable]
public class OptionsPickerView : SettingsOptionView
{
    public SettingsOptionPicker optionsPicker;

    private string[] cachedValues;
    private string[] cachedValuesLocalized;

    public override void SetViewData(SettingsCellData data, bool isRefresh)
    {
        base.SetViewData(data, isRefresh);

        // Refresh calls keep the cached lists and the picker's current position.
        if(!isRefresh)
        {
            cachedValues = data.GetOptionPickerValues();
            cachedValuesLocalized = data.LocalizeOptionPickerValues(cachedValues);
            var dataIndex = 0;

            // If dynamic values is resolution and value is 0x0, use current resolution as default
            if(data.GameOptionData.values == "dynamic" && data.GameOptionData.identifier == "OP_video_resolution" && data.CurrentValue == "0x0")
            {
                // Assigning CurrentValue also fires the cell data's change callback. Example: a
                // 1920x1080 screen stores "1920x1080"; if that size is not in the list, the picker
                // still starts at index 0.
                data.CurrentValue = Screen.width + "x" + Screen.height;
            }
            
            // Determine what option should be selected initially
            for(var i = 0; i < cachedValues.Length; ++i)
            {
                if(cachedValues[i] == data.CurrentValue)
                {
                    dataIndex = i;
                    break;
                }
            }

            optionsPicker.Initialize(cachedValuesLocalized, dataIndex);
        }

        optionsPicker.AddListener_OnShownOptionChanged(OnOptionChanged);
    }
    
    private void OnOptionChanged(string option, int index)
    {
        if(data != null)
        {
            data.CurrentValue = cachedValues[index];
        }
    }

    public override void OnSelect()
    {
        base.OnSelect();

        optionsPicker.SetCustomSelectedState(true);
    }

    public override void OnDeselect()
    {
        base.OnDeselect();

        optionsPicker.SetCustomSelectedState(false);
    }
}
