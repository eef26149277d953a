/*
 * Holds the eye-tracking options (extended view mode, two sensitivities and two on/off toggles)
 * and converts them to and from the settings menu's identifier/value string pairs.
 * ToGameSettingObjects writes enum names, numbers and "on"/"off", and TryApplySetting parses the
 * same forms back, so the two round-trip. Being a struct, it is copied on each assignment, so
 * SettingManager changes the stored copy through its field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct TobiiConfiguration
{
    public enum ExtendedViewMode
    {
        Eyetracking,
        Headtracking,
        Off
    }

    public ExtendedViewMode extendedViewMode;
    public float eyeTrackingSensitivity;
    public float headTrackingSensitivity;
    public bool cleanUIEnabled;
    public bool controlWheelGazeSelectionEnabled;

    /// <summary>
    /// Defaults: eye tracking as the extended view, both toggles on and both sensitivities at 50.
    /// </summary>
    public static readonly TobiiConfiguration Default = new TobiiConfiguration
    {
        extendedViewMode = ExtendedViewMode.Eyetracking,
        cleanUIEnabled = true,
        controlWheelGazeSelectionEnabled = true,
        eyeTrackingSensitivity = 50,
        headTrackingSensitivity = 50
    };

    /// <summary>
    /// Returns false for unknown identifiers. A value that cannot be parsed throws.
    /// </summary>
    public bool TryApplySetting(string settingId, string settingValue)
    {
        switch (settingId)
        {
            case "OP_tobii_extended_view":
                // Unlike GameplayConfiguration, this parse is case-sensitive, so the value must
                // match a member name exactly, e.g. "Headtracking".
                extendedViewMode = (ExtendedViewMode)Enum.Parse(typeof(ExtendedViewMode), settingValue);
                break;
            case "OP_tobii_eye_tracking_sensitivity":
                eyeTrackingSensitivity = float.Parse(settingValue);
                break;
            case "OP_tobii_head_tracking_sensitivity":
                headTrackingSensitivity = float.Parse(settingValue);
                break;
            case "OP_tobii_clean_ui":
                // Only the exact string "on" gives true; "On" or "off" both give false.
                cleanUIEnabled = settingValue == "on" ? true : false;
                break;
            case "OP_tobii_controlwheel":
                controlWheelGazeSelectionEnabled = settingValue == "on" ? true : false;
                break;
            default:
                return false;
        }
        return true;
    }

    public List<GameSettingObject> ToGameSettingObjects()
    {
        List<GameSettingObject> configurationSettingObject = new List<GameSettingObject>();
        configurationSettingObject.Add(new GameSettingObject("OP_tobii_extended_view", extendedViewMode.ToString()));
        configurationSettingObject.Add(new GameSettingObject("OP_tobii_eye_tracking_sensitivity", eyeTrackingSensitivity.ToString()));
        configurationSettingObject.Add(new GameSettingObject("OP_tobii_head_tracking_sensitivity", headTrackingSensitivity.ToString()));
        configurationSettingObject.Add(new GameSettingObject("OP_tobii_clean_ui", BoolToOnOff(cleanUIEnabled)));
        configurationSettingObject.Add(new GameSettingObject("OP_tobii_controlwheel", BoolToOnOff(controlWheelGazeSelectionEnabled)));
        return configurationSettingObject;
    }

    /// <summary>
    /// Inverse of the "on" checks in TryApplySetting.
    /// </summary>
    public string BoolToOnOff(bool state)
    {
        return state ? "on" : "off";
    }
}
