/*
 * Holds one row of the settings table: its option definition, its current value as a string, and
 * its position in the table. Setting CurrentValue reports that position to the callback given at
 * construction. The helper methods turn the option's values string into picker entries, display
 * labels or slider bounds.
 */
using System;

public class SettingsCellData
{
    private const string DynamicValuePlaceholder = "dynamic";

    private string currentValue;
    private Action<int> onValueChanged;

    private int dataIndex;

    public SettingsCellData(int dataIndex, DataGameOption gameOptionData, string value, Action<int> onValueChanged)
    {
        this.dataIndex = dataIndex;

        GameOptionData = gameOptionData;
        // This runs before onValueChanged is assigned, so the initial value reports no change.
        CurrentValue = value;
        this.onValueChanged = onValueChanged;
    }

    public string CurrentValue
    {
        get
        {
            return currentValue;
        }

        set
        {
            // Every assignment reports, even when the value is unchanged.
            currentValue = value;

            if(onValueChanged != null)
            {
                onValueChanged(dataIndex);
            }
        }
    }

    public DataGameOption GameOptionData { get; private set; }

    public string[] GetOptionPickerValues()
    {
        // The result stays as this single placeholder entry when the option is dynamic but is
        // neither the language option nor the resolution option.
        var values = new string[] { DynamicValuePlaceholder };

        if(GameOptionData.values == DynamicValuePlaceholder)
        {
            // Ask specific Dynamic Value
            if(GameOptionData.identifier == "OP_playsetting_language")
            {
                var languages = SingleSceneSingleton<TSLocalization>.Instance.AllLanguagesNames;
                values = new string[languages.Count];
                for(var i = 0; i < languages.Count; ++i)
                {
                    values[i] = languages[i].name;
                }
            }
            else if(GameOptionData.identifier == "OP_video_resolution")
            {
                // Each supported resolution becomes a WIDTHxHEIGHT entry, e.g. 1920x1080.
                var resolutions = UnityEngine.Screen.resolutions;
                values = new string[resolutions.Length];
                for(int i = 0; i < resolutions.Length; ++i)
                {
                    values[i] = resolutions[i].width + "x" + resolutions[i].height;
                }
            }
        }
        else
        {
            // Split into array
            values = GameOptionData.values.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        return values;
    }

    public string[] LocalizeOptionPickerValues(string[] values)
    {
        if(GameOptionData.values == DynamicValuePlaceholder)
        {
            return values;
        }

        var newValues = new string[values.Length];
        for(var i = 0; i < values.Length; ++i)
        {
            float convertedValue;
            // Numbers pass through lowercased, and other words gain a prefix that forms a
            // localization key: "30" stays "30" and "High" becomes "option_picker_high". Parsing
            // uses the current culture.
            if(float.TryParse(values[i], out convertedValue))
            {
                newValues[i] = values[i].ToLower();
            }
            else
            {
                newValues[i] = "option_picker_" + values[i].ToLower();
            }
        }

        return newValues;
    }

    public float[] GetProgressMinMax()
    {
        // Expects at least two numbers separated by a comma and a space, e.g. "0, 100" gives 0 and
        // 100; fewer entries or non-numeric text throw.
        var values = GameOptionData.values;

        // Split into array
        var minMax = values.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);

        var result = new float[2];
        // The data sheet's bounds are written in the invariant culture.
        result[0] = float.Parse(minMax[0], System.Globalization.CultureInfo.InvariantCulture);
        result[1] = float.Parse(minMax[1], System.Globalization.CultureInfo.InvariantCulture);

        return result;
    }
}
