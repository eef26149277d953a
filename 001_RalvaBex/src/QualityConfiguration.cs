/*
 * Holds one set of video quality choices and converts it to and from string settings keyed by
 * "OP_video_" ids. TryApplySetting parses one id/value pair into the matching field.
 * ToGameSettingObjects writes all thirteen fields back out under the same thirteen ids: booleans
 * as "on"/"off", enums by name and resolution as "WIDTHxHEIGHT". A value read back through
 * TryApplySetting can differ from the one written, because vsync collapses to on/off and
 * resolution snaps to a mode the screen offers.
 */
using UnityEngine;

/// <summary>
/// Contains a specific configuration of video quality.
/// </summary>
[System.Serializable]
public struct QualityConfiguration
{
    public enum VSyncOption
    {
        Disabled = 0,
        EveryVBlank = 1,
        EverySecondVBlank = 2
    }

    /// <summary>
    /// These enums travel as member names through ToString and Enum.Parse, so renaming a member
    /// stops previously stored values from parsing.
    /// </summary>
    public enum TesselationQualityOption
    {
        Off,
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh
    }

    public enum TextureQualityOption
    {
        Quarter = 0,
        Half = 1,
        Full = 2
    }

    public enum ShadowQualityOption
    {
        Off = 0,
        Low = 1,
        High = 2
    }

    public enum GrassRenderDistance
    {
        OFF = 0,
        LowQuality = 1,
        MediumQuality = 2,
        HighQuality = 3
    }

    public VSyncOption vSyncCount;
    /// <summary>
    /// The Range attribute only limits the inspector slider; TryApplySetting stores any parsed
    /// float unchanged.
    /// </summary>
    [Range(0.1f, 2)]
    public float lodBias;
    public bool hdrCamera;
    public bool txaa;
    public bool bloom;
    public bool eyeAdaptation;
    public bool ambientOcclusion;
    public TesselationQualityOption terrainTesselationQuality;
    public TextureQualityOption textureQuality;
    public GrassRenderDistance grassRenderDistance;
    public ShadowQualityOption shadowQuality;
    public bool inWindowedMode;
    public SerializableResolution resolution;

    /// <summary>
    /// Tries to apply the setting from opencoding based on its ID
    /// </summary>
    /// <param name="settingId">The identifier of the setting</param>
    /// <param name="settingValue">The string value</param>
    /// <returns>whether the setting was found and applied</returns>
    public bool TryApplySetting(string settingId, string settingValue)
    {
        // Returns false only for an unknown id; a known id with a malformed value makes Enum.Parse
        // or float.Parse throw instead.
        switch(settingId)
        {
            case "OP_video_resolution":
                // The parsed size is replaced by a matching screen mode, or by the current
                // resolution when none matches.
                resolution = StringToResolution(settingValue);
                break;

            case "OP_video_windowed":
                // Only the exact lowercase "on" yields true; any other text, including "On", reads
                // as off.
                inWindowedMode = settingValue == "on";
                break;

            case "OP_video_shadowquality":
                // Enum.Parse also accepts a numeric string, so "2" sets High just as "High" does.
                shadowQuality = (ShadowQualityOption)System.Enum.Parse(typeof(ShadowQualityOption), settingValue);
                break;

            case "OP_video_vsync":
                bool verticalSync = settingValue == "on";
                // Only two states come back from the string, so a stored EverySecondVBlank is
                // written as "on" and reread as EveryVBlank.
                vSyncCount = verticalSync ? VSyncOption.EveryVBlank : VSyncOption.Disabled;
                break;

            case "OP_video_lod":
                // float.Parse here and the float ToString in ToGameSettingObjects both use the
                // current culture, so written and read values agree only while that culture stays
                // the same.
                lodBias = float.Parse(settingValue);
                break;

            case "OP_video_hdr":
                hdrCamera = settingValue == "on";
                break;

            case "OP_video_txaa":
                txaa = settingValue == "on";
                break;

            case "OP_video_bloom":
                bloom = settingValue == "on";
                break;

            case "OP_video_eyeadapt":
                eyeAdaptation = settingValue == "on";
                break;

            case "OP_video_ao":
                ambientOcclusion = settingValue == "on";
                break;

            case "OP_video_tesselationquality":
                terrainTesselationQuality = (TesselationQualityOption)System.Enum.Parse(typeof(TesselationQualityOption), settingValue);
                break;

            case "OP_video_terrainquality":
                // The texture quality field is read and written under the "terrainquality" id.
                textureQuality = (TextureQualityOption)System.Enum.Parse(typeof(TextureQualityOption), settingValue);
                break;

            case "OP_video_terrain_grass_distance":
                grassRenderDistance = (GrassRenderDistance)System.Enum.Parse(typeof(GrassRenderDistance), settingValue);
                break;

            default:
                return false;

        }

        return true;
    }

    /// <summary>
    /// Converts this quality configuration to a list of game setting objects.
    /// </summary>
    /// <returns>The quality configuration converted to a list of game setting objects.</returns>
    public System.Collections.Generic.List<GameSettingObject> ToGameSettingObjects()
    {
        // Builds a fresh list on each call; the entries come in a different order from
        // TryApplySetting's cases, but each id it handles appears once.
        System.Collections.Generic.List<GameSettingObject> returnData = new System.Collections.Generic.List<GameSettingObject>();

        returnData.Add(new GameSettingObject("OP_video_vsync", BoolToOnOff(vSyncCount != VSyncOption.Disabled)));
        returnData.Add(new GameSettingObject("OP_video_lod", lodBias.ToString()));
        returnData.Add(new GameSettingObject("OP_video_hdr", BoolToOnOff(hdrCamera)));
        returnData.Add(new GameSettingObject("OP_video_txaa", BoolToOnOff(txaa)));
        returnData.Add(new GameSettingObject("OP_video_bloom", BoolToOnOff(bloom)));
        returnData.Add(new GameSettingObject("OP_video_eyeadapt", BoolToOnOff(eyeAdaptation)));
        returnData.Add(new GameSettingObject("OP_video_ao", BoolToOnOff(ambientOcclusion)));
        returnData.Add(new GameSettingObject("OP_video_tesselationquality", terrainTesselationQuality.ToString()));
        returnData.Add(new GameSettingObject("OP_video_terrainquality", textureQuality.ToString()));
        returnData.Add(new GameSettingObject("OP_video_terrain_grass_distance", grassRenderDistance.ToString()));
        returnData.Add(new GameSettingObject("OP_video_resolution", ResolutionToString(resolution)));
        returnData.Add(new GameSettingObject("OP_video_windowed", BoolToOnOff(inWindowedMode)));
        returnData.Add(new GameSettingObject("OP_video_shadowquality", shadowQuality.ToString()));

        return returnData;
    }

    /// <summary>
    /// Produces the exact "on"/"off" strings that TryApplySetting compares against.
    /// </summary>
    public string BoolToOnOff(bool state)
    {
        return state ? "on" : "off";
    }

    private string ResolutionToString(SerializableResolution resolution)
    {
        return resolution.width + "x" + resolution.height;
    }

    /// <summary>
    /// Example: "1920x1080" splits into "1920" and "1080"; if Screen.resolutions lists a 1920 by
    /// 1080 mode, that size is returned, otherwise the current screen resolution is.
    /// </summary>
    private SerializableResolution StringToResolution(string resolutionString)
    {
        // The string must contain an 'x': with no separator Split returns one element and indexing
        // [1] throws.
        string[] resolutionStrings = resolutionString.Split('x');
        int width = -1;
        int height = -1;

        // A failed TryParse sets the out value to 0, overwriting the -1, and a 0 dimension matches
        // no listed mode, so the current resolution is used.
        if(!int.TryParse(resolutionStrings[0], out width))
        {
            Debug.LogError("Couldn't convert string to resolution.");
        }

        if(!int.TryParse(resolutionStrings[1], out height))
        {
            Debug.LogError("Couldn't convert string to resolution.");
        }

        Resolution[] resolutions = Screen.resolutions;

        // Only width and height are compared, so among modes that differ just in refresh rate the
        // first listed one matches.
        for (int i = 0; i < resolutions.Length; i++)
        {
            if(resolutions[i].width == width && resolutions[i].height == height)
            {
                return new SerializableResolution(resolutions[i].width, resolutions[i].height);
            }
        }

        return new SerializableResolution(Screen.currentResolution.width, Screen.currentResolution.height);
    }

    /// <summary>
    /// Plain width and height pair that Unity can serialize as part of this struct.
    /// </summary>
    [System.Serializable]
    public struct SerializableResolution
    {
        public int width;
        public int height;

        public SerializableResolution(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
