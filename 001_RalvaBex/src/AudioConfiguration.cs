/*
 * Holds the four mixer volumes as numbers on a 0 to 100 scale and converts them to and from the
 * settings menu's identifier/value string pairs. TryApplySetting takes one pair coming back from
 * the menu and writes the matching field. ToGameSettingObjects emits all four pairs under the same
 * identifiers, so a value written out can be read back in.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct AudioConfiguration
{
    public float masterVolume;
    public float musicVolume;
    public float ambienceVolume;
    public float vehicleVolume;

    /// <summary>
    /// Full volume on every channel. AudioVolumeManager divides by 100, so 100 maps to a linear
    /// gain of 1, which is 0 dB.
    /// </summary>
    public static readonly AudioConfiguration Default = new AudioConfiguration
    {
        masterVolume = 100,
        musicVolume = 100,
        ambienceVolume = 100,
        vehicleVolume = 100,
    };

    /// <summary>
    /// Returns false for identifiers not listed here, so the caller can route them elsewhere. A
    /// value that float.Parse cannot read throws instead of returning false. Parsing uses the
    /// current culture, which matches the ToString calls below.
    /// </summary>
    public bool TryApplySetting(string settingId, string settingValue)
    {
        switch (settingId)
        {
            case "OP_audio_master_volume":
                masterVolume = float.Parse(settingValue);
                break;
            case "OP_audio_music_volume":
                musicVolume = float.Parse(settingValue);
                break;
            case "OP_audio_ambience_volume":
                ambienceVolume = float.Parse(settingValue);
                break;
            case "OP_audio_vehicle_volume":
                vehicleVolume = float.Parse(settingValue);
                break;
            default:
                return false;
        }

        return true;
    }

    public List<GameSettingObject> ToGameSettingObjects()
    {
        List<GameSettingObject> configurationSettingObject = new List<GameSettingObject>();
        configurationSettingObject.Add(new GameSettingObject("OP_audio_master_volume", masterVolume.ToString()));
        configurationSettingObject.Add(new GameSettingObject("OP_audio_music_volume", musicVolume.ToString()));
        configurationSettingObject.Add(new GameSettingObject("OP_audio_ambience_volume", ambienceVolume.ToString()));
        configurationSettingObject.Add(new GameSettingObject("OP_audio_vehicle_volume", vehicleVolume.ToString()));
        return configurationSettingObject;
    }
}
