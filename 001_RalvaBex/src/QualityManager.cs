/*
 * Picks and applies video quality settings. On start it broadcasts the platform's default preset
 * and waits each frame until the SettingManager singleton exists and has loaded its data. On
 * non-console platforms it then broadcasts the saved configuration, and on every platform it
 * registers its console commands. Applying means invoking three static events in turn with the
 * configuration; their subscribers make the actual rendering changes. SetConfigurationTo applies a
 * configuration and stores it in the loaded settings, while the command handlers edit the stored
 * configuration field by field and reapply the whole of it.
 */
using System;
using System.Collections;
using UnityEngine;
using Opencoding.CommandHandlerSystem;

/// <summary>
/// A manager holding all possible video quality inormation.
/// </summary>
public class QualityManager : SingleSceneSingleton<QualityManager>
{
    /// <summary>
    /// Static, so listeners can subscribe without a reference to the manager; an event with no
    /// listeners is null and is skipped by ApplyAllSettings.
    /// </summary>
    public static Action<QualityConfiguration> OnApplyGlobalQuality;
    public static Action<QualityConfiguration> OnApplyCameraQuality;
    public static Action<QualityConfiguration> OnApplyPostProcessingQuality;

    /// <summary>
    /// Preset assets assigned in the inspector; GetDefaultQualityConfiguration and QualityToPreset
    /// read their configuration, so each must be set for any branch that uses it.
    /// </summary>
    [SerializeField] private QualityConfigurationPreset pcPresetHigh;
    [SerializeField] private QualityConfigurationPreset pcPresetMedium;
    [SerializeField] private QualityConfigurationPreset pcPresetLow;
    [SerializeField] private QualityConfigurationPreset xboxPreset;
    [SerializeField] private QualityConfigurationPreset ps4Preset;
    [SerializeField] private QualityConfigurationPreset ps4ProHDPreset;
    [SerializeField] private QualityConfigurationPreset ps4Pro4kPreset;

    /// <summary>
    /// The singleton is set here rather than in Start because GetDefaultQualityConfiguration,
    /// called at the top of Start, reads Instance.
    /// </summary>
    protected override void Awake()
    {
        SetInstance(this);
    }

    private IEnumerator Start()
    {
        // Apply default settings first, for places in the game that always need to have settings
        ApplyAllSettings(GetDefaultQualityConfiguration());

        // Polls once per frame; if no SettingManager ever loads, the coroutine keeps waiting and
        // the command handlers below are never registered.
        while(SettingManager == null || !SettingManager.SettingDataIsLoaded)
        {
            yield return null;
        }

        // Consoles keep the default preset applied above and ignore any saved configuration.
        if (!PlatformUtil.IsConsole)
        {
            ApplyAllSettings(SettingManager.CurrentData.qualityConfiguration);
        }

        // Registration comes after loading because the handlers write into
        // SettingManager.Instance.CurrentData, which exists by this point.
        CommandHandlers.RegisterCommandHandlers(typeof(QualityManager));
    }

    protected override void OnDestroy()
    {
        // Unregistering here keeps the commands from running once this manager is destroyed.
        CommandHandlers.UnregisterCommandHandlers(typeof(QualityManager));
        base.OnDestroy();
    }

    /// <summary>
    /// Gets the default quality configuration based on the platform this game is running on.
    /// </summary>
    /// <returns>The default QualityConfiguration</returns>
    public static QualityConfiguration GetDefaultQualityConfiguration()
    {
        // The checks run in order and the first match wins: a PS4 Pro with Is4k true gets the 4K
        // preset before the Pro HD branch is reached, and a platform matching none of them falls
        // back to the low PC preset.
        if (PlatformUtil.IsPC)
        {
            return Instance.pcPresetHigh.configuration;
        }
        else if (PlatformUtil.IsXboxOne)
        {
            return Instance.xboxPreset.configuration;
        }
        else if (PlatformUtil.IsPS4Pro && Is4k)
        {
            // Only use this when the device is PS4 pro and 4k supported
            return Instance.ps4Pro4kPreset.configuration; 
        }
        else if (PlatformUtil.IsPS4Pro)
        {
            return Instance.ps4ProHDPreset.configuration; 
        }
        else if (PlatformUtil.IsPS4)
        {
            return Instance.ps4Preset.configuration;
        }
        else
        {
            Debug.LogWarning("Unknown platform, cannot determine quality configuration to use. defaulting to PC Preset Low");
            return Instance.pcPresetLow.configuration;
        }
    }

    /// <summary>
    /// Returns the default preset until settings are loaded, then the stored configuration; neither
    /// is applied here.
    /// </summary>
    public QualityConfiguration GetConfiguration()
    {
        if(SettingManager == null || !SettingManager.SettingDataIsLoaded)
        {
            return GetDefaultQualityConfiguration();
        }

        return SettingManager.CurrentData.qualityConfiguration;
    }

    /// <summary>
    /// Applies (all) settings according to the given quality configuration.
    /// </summary>
    /// <param name="configuration">The configuration to apply.</param>
    public void ApplyAllSettings(QualityConfiguration configuration)
    {
        // The events fire in a fixed order, global, then camera, then post-processing; because the
        // configuration is a struct, each listener receives its own copy and can't change the
        // caller's.
        if (OnApplyGlobalQuality != null)
        {
            OnApplyGlobalQuality.Invoke(configuration);
        }

        if (OnApplyCameraQuality != null)
        {
            OnApplyCameraQuality.Invoke(configuration);
        }

        if (OnApplyPostProcessingQuality != null)
        {
            OnApplyPostProcessingQuality.Invoke(configuration);
        }
    }

    /// <summary>
    /// Applies the screen resolution for the game.
    /// </summary>
    public void ApplyResolution(int width, int height, bool fullScreen)
    {
        // Sets the screen mode directly; nothing here records the size in the quality
        // configuration.
        Screen.SetResolution(width, height, fullScreen);
    }

    /// <summary>
    /// Sets the quality configuration to the given input and applies it.
    /// </summary>
    /// <param name="configuration">The configuration to apply.</param>
    public void SetConfigurationTo(QualityConfiguration configuration)
    {
        // Applied first, so the change takes effect even when settings aren't loaded and nothing
        // gets stored.
        ApplyAllSettings(configuration);

        if(SettingManager == null || !SettingManager.SettingDataIsLoaded)
        {
            return;
        }

        // On consoles the stored value is always the platform default, so what was just applied
        // can differ from what is kept.
        if (PlatformUtil.IsConsole)
        {
            configuration = GetDefaultQualityConfiguration();
        }

        // The struct is copied into CurrentData, so later edits to the caller's variable don't
        // reach the stored setting.
        SettingManager.CurrentData.qualityConfiguration = configuration;
    }

    // null is better than some default if setting manager instance doesn't exist
    private SettingManager SettingManager { get { return SettingManager.Exists ? SettingManager.Instance : null; } }

    [CommandHandler(Name = "QualityToPreset")]
    private static void QualityToPreset([Autocomplete(typeof(QualityManager), nameof(QualityPresetAutoComplete))] string preset)
    {
        // A name with no matching case does nothing.
        switch (preset)
        {
            case "PCHigh":
                Instance.SetConfigurationTo(Instance.pcPresetHigh.configuration);
                break;
            case "PCMedium":
                Instance.SetConfigurationTo(Instance.pcPresetMedium.configuration);
                break;
            case "PCLow":
                Instance.SetConfigurationTo(Instance.pcPresetLow.configuration);
                break;
            case "XboxOne":
                Instance.SetConfigurationTo(Instance.xboxPreset.configuration);
                break;
            case "PS4":
                Instance.SetConfigurationTo(Instance.ps4Preset.configuration);
                break;
            case "PS4ProHD":
                Instance.SetConfigurationTo(Instance.ps4ProHDPreset.configuration);
                break;
            case "PS4Pro4K":
                Instance.SetConfigurationTo(Instance.ps4Pro4kPreset.configuration);
                break;
        }
    }

    public static System.Collections.Generic.IEnumerable<string> QualityPresetAutoComplete()
    {
        // Suggestions offered by the command console's autocomplete for the preset argument.
        return new string[] { "PCHigh", "PCMedium", "PCLow", "XboxOne", "PS4", "PS4Pro" };
    }

    /// <summary>
    /// This and the handlers below each change one field of the stored configuration in place and
    /// then reapply the whole configuration.
    /// </summary>
    [CommandHandler(Name = "Quality_Vsync")]
    private static void Quality_Vsync(QualityConfiguration.VSyncOption vsyncOption)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.vSyncCount = vsyncOption;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    /// <summary>
    /// Registered as the Quality_LOD command; the C# method shares the name Quality_Vsync as an
    /// overload taking a string.
    /// </summary>
    [CommandHandler(Name = "Quality_LOD")]
    private static void Quality_Vsync([Autocomplete(typeof(QualityManager), nameof(QualityLODAutoComplete))] string lodFloat)
    {
        // float.Parse throws on text that isn't a number in the current culture, before anything
        // is assigned, so the configuration stays unchanged.
        SettingManager.Instance.CurrentData.qualityConfiguration.lodBias = float.Parse(lodFloat);
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    public static System.Collections.Generic.IEnumerable<string> QualityLODAutoComplete()
    {
        return new string[] { "0.5", "0.75", "1", "1.5", "2"};
    }

    [CommandHandler(Name = "Quality_HDR")]
    private static void Quality_HDR(bool state)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.hdrCamera = state;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_TXAA")]
    private static void Quality_TXAA(bool state)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.txaa = state;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_Bloom")]
    private static void Quality_Bloom(bool state)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.bloom = state;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_EyeAdap")]
    private static void Quality_EyeAdap(bool state)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.eyeAdaptation = state;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_AO")]
    private static void Quality_AO(bool state)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.ambientOcclusion = state;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_Grass_Render_Distance")]
    private static void Quality_Grass_Render_Distance(QualityConfiguration.GrassRenderDistance state)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.grassRenderDistance = state;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_Tesselation")]
    private static void Quality_Tesselation(QualityConfiguration.TesselationQualityOption quality)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.terrainTesselationQuality = quality;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    [CommandHandler(Name = "Quality_TextureQuality")]
    private static void Quality_TextureQuality(QualityConfiguration.TextureQualityOption quality)
    {
        SettingManager.Instance.CurrentData.qualityConfiguration.textureQuality = quality;
        Instance.ApplyAllSettings(SettingManager.Instance.CurrentData.qualityConfiguration);
    }

    /// <summary>
    /// Changes only the screen mode; the stored resolution field is untouched.
    /// </summary>
    [CommandHandler(Name = "Quality_Resolution")]
    private static void Quality_Resolution(int width, int height, bool fullscreen)
    {
        Instance.ApplyResolution(width, height, fullscreen);
    }

    /// <summary>
    /// Prints ten of the fields; shadow quality, windowed mode and resolution aren't shown.
    /// </summary>
    [CommandHandler(Name = "Quality_LogCurrent")]
    private static void Quality_LogCurrent()
    {
        var current = SettingManager.Instance.CurrentData.qualityConfiguration;

        Debug.Log("ambientOcclusion: " + current.ambientOcclusion);
        Debug.Log("bloom: " + current.bloom);
        Debug.Log("eyeAdaptation: " + current.eyeAdaptation);
        Debug.Log("grassRenderDistance: " + current.grassRenderDistance);
        Debug.Log("hdrCamera: " + current.hdrCamera);
        Debug.Log("lodBias: " + current.lodBias);
        Debug.Log("terrainTesselationQuality: " + current.terrainTesselationQuality);
        Debug.Log("textureQuality: " + current.textureQuality);
        Debug.Log("txaa: " + current.txaa);
        Debug.Log("vSyncCount: " + current.vSyncCount);
    }

    /// <summary>
    /// Any current width of 2560 or more counts as 4K, so a 2560 by 1440 display qualifies.
    /// </summary>
    private static bool Is4k
    {
        get
        {
            return Screen.currentResolution.width >= 2560;
        }
    }
}
