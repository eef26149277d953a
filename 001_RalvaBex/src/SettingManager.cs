/*
 * Owns the player's settings: it loads them from disk, applies them to the localization, quality,
 * audio and eye-tracking systems, and answers the settings menu's requests. Awake registers with
 * the scene initializer under the object's name. Start calls Complete only after PSI exists, the
 * data has loaded, the GameSettingsManager events are subscribed and TSLocalization is ready, so
 * the scene waits for the settings. Menu changes arrive through ChangeSettings, which routes each
 * identifier by prefix and saves after each non-preview entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Opencoding.CommandHandlerSystem;
using StringExt;
using ZENTAVIO;
using UnityEngine;

public class SettingManager : SingleSceneSingleton<SettingManager>, IGameSettingsDataHandler
{
    [SerializeField]
    private SceneInitializer sceneInitializer;

    /// <summary>
    /// FileHandler performs the disk reads and writes and reports back through callbacks.
    /// </summary>
    private FileHandler fileHandler;
    /// <summary>
    /// Stays null until the first load finishes; SettingDataIsLoaded and the other readers depend
    /// on that.
    /// </summary>
    private SettingsData currentData;
    private string sceneInitializerIdentifier;

    protected override void Awake()
    {
        SetInstance(this);
        fileHandler = new FileHandler();
        // The GameObject name becomes the key that Complete must repeat later to release the
        // initializer.
        sceneInitializerIdentifier = name;
        sceneInitializer.WaitForCompletion(sceneInitializerIdentifier);

        // Registers the static command handlers such as LocalizationTo; OnDestroy unregisters
        // them.
        CommandHandlers.RegisterCommandHandlers(typeof(SettingManager));
    }

    protected override void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(typeof(SettingManager));

        base.OnDestroy();
    }

    private IEnumerator Start()
    {
        while (PSI.Instance == null)
        {
            yield return null;
        }

        bool loading = true;
        // LoadSettings reports through a callback, so the coroutine polls a local flag until the
        // callback fires.
        LoadSettings(() =>
        {
            loading = false;
        });

        while (loading)
        {
            yield return null;
        }

        // Subscriptions happen only after the data has loaded, so menu events never see a null
        // CurrentData.
        yield return SingleSceneSingleton<GameSettingsManager>.WaitForLoaded();
        GameSettingsManager.Instance.PreviewSettingsEvent += OnPreviewSettings;
        GameSettingsManager.Instance.ApplySettingsEvent += OnApplySettings;
        GameSettingsManager.Instance.RequestSettingsEvent += OnRequestSettingsEvent;

        yield return SingleSceneSingleton<TSLocalization>.WaitForLoaded();
        Internal_ApplyAll();
        sceneInitializer.Complete(sceneInitializerIdentifier);
    }

    /// <summary>
    /// Reloads from disk and reapplies everything, then tells the caller it is done. onFinished may
    /// be null.
    /// </summary>
    private void XboxOnReloadGameEvent(Action onFinished)
    {
        LoadSettings(() =>
        {
            Internal_ApplyAll();
            if (onFinished != null)
            {
                onFinished();
            }
        });
    }

    private void Internal_ApplyAll()
    {
        if (!string.IsNullOrEmpty(CurrentData.localization))
        {
            TSLocalization.Instance.LoadLocalization(CurrentData.localization);
        }

        // Consoles always use the default quality settings, overwriting whatever was stored.
        if (PlatformUtil.IsConsole)
        {
            CurrentData.qualityConfiguration = QualityManager.GetDefaultQualityConfiguration();
        }

        QualityManager.Instance.ApplyAllSettings(CurrentData.qualityConfiguration);
        AudioVolumeManager.Instance.ApplyAudioSettings(CurrentData.audioConfiguration);
    }

    public void LoadSettings(Action doneCallback)
    {
        Action<SettingsData> onLoadedCallback = delegate (SettingsData data)
        {
            // No saved file gives null. Every section is then filled with its default, so later
            // code can read all fields.
            if (data == null)
            {
                currentData = new SettingsData();

                currentData.qualityConfiguration = QualityManager.GetDefaultQualityConfiguration();
                currentData.audioConfiguration = AudioConfiguration.Default;
                currentData.gameplayConfiguration = GameplayConfiguration.Default;
                currentData.tobiiConfiguration = TobiiConfiguration.Default;
            }
            else
            {
                currentData = data;
            }

            if (doneCallback != null)
            {
                doneCallback();
            }
        };

        fileHandler.LoadSettingsData(onLoadedCallback);
    }

    public void SaveSettings(SettingsData newSettingsData, Action doneCallback)
    {
        Action<bool> onSaveDoneCallback = delegate (bool success)
        {
            // On failure currentData keeps its previous value. doneCallback still runs but is not
            // told the outcome.
            if (success)
            {
                currentData = newSettingsData;
            }

            if (doneCallback != null)
            {
                doneCallback();
            }
        };

        fileHandler.SaveSettingsData(newSettingsData, onSaveDoneCallback);
    }

    public SettingsData CopyCurrentData()
    {
        if (CurrentData == null)
        {
            return null;
        }

        // GetCopy copies the struct sections by value but shares the GameplayConfiguration
        // reference.
        return CurrentData.GetCopy();
    }

    public bool CurrentSettingDataEqualToOther(SettingsData other)
    {
        if (CurrentData == null)
        {
            return false;
        }

        // Returns false while nothing is loaded, even if other is also null.
        return CurrentData.Equals(other);
    }

    #region Current data access

    public SettingsData CurrentData
    {
        get
        {
            return currentData;
        }
    }

    public bool SettingDataIsLoaded
    {
        get
        {
            return CurrentData != null;
        }
    }
    #endregion

    #region Gamesetting API
    public void OnPreviewSettings(List<GameSettingObject> changedSettings)
    {
        ChangeSettings(changedSettings, true);
    }

    public void OnApplySettings(List<GameSettingObject> changedSettings)
    {
        ChangeSettings(changedSettings, false);
    }

    /// <summary>
    /// With isPreview true, the incoming value is not stored for tobii, video, audio and general
    /// playsetting entries, so those systems are re-applied from the stored configuration. Language
    /// is loaded but not stored. Engine start, time scale and harvest time go to
    /// PlaySettingsManager in both modes. With isPreview false, the whole data is saved once per
    /// entry in the list.
    /// </summary>
    public void ChangeSettings(List<GameSettingObject> changedSettings, bool isPreview)
    {
        for (int i = 0; i < changedSettings.Count; i++)
        {
            string currentSettingIdentifier = changedSettings[i].identifier;
            string currentSettingValue = changedSettings[i].currentValue;

            if (currentSettingIdentifier.StartsWithFast("OP_tobii"))
            {
                if (!isPreview)
                {
                    // tobiiConfiguration is a struct field reached through the SettingsData
                    // reference, so this call changes the stored value in place; the same holds
                    // for the audio branch.
                    CurrentData.tobiiConfiguration.TryApplySetting(currentSettingIdentifier, currentSettingValue);
                }

                TobiiSettingManager.Instance.ApplyAllSettings(CurrentData.tobiiConfiguration);
            }
            else if (currentSettingIdentifier.StartsWithFast("OP_video"))
            {
                if (!isPreview)
                {
                    CurrentData.qualityConfiguration.TryApplySetting(currentSettingIdentifier, currentSettingValue);
                }

                if (PlatformUtil.IsConsole)
                {
                    // As in Internal_ApplyAll, consoles discard the chosen quality values and use
                    // the defaults.
                    CurrentData.qualityConfiguration = QualityManager.GetDefaultQualityConfiguration();
                }
                QualityManager.Instance.ApplyAllSettings(CurrentData.qualityConfiguration);

            }
            else if (currentSettingIdentifier.StartsWithFast("OP_audio"))
            {
                if (!isPreview)
                {
                    CurrentData.audioConfiguration.TryApplySetting(currentSettingIdentifier, currentSettingValue);
                }

                AudioVolumeManager.Instance.ApplyAudioSettings(CurrentData.audioConfiguration);
            }
            else if (currentSettingIdentifier == "OP_playsetting_language")
            {
                // The menu sends a language name. It is turned into the localization string that
                // is both loaded and stored.
                string newLocation = TSLocalization.Instance.GetLanguageStringFromName(currentSettingValue);
                if (CurrentData.localization != newLocation)
                {
                    TSLocalization.Instance.LoadLocalization(newLocation);

                    if (!isPreview)
                    {
                        CurrentData.localization = newLocation;
                    }
                }
            }
            else if (currentSettingIdentifier == "OP_playsetting_autoenginestart")
            {
                // Only the exact string "on" enables it; any other value disables it.
                bool state = currentSettingValue == "on" ? true : false;
                PlaySettingsManager.AutomaticEngineStart = state;
            }
            else if (currentSettingIdentifier == "OP_playsetting_timescale")
            {
                // E.g. "fast" becomes "play_level_3".
                string value = ConvertPlaySettingString("OP_playsetting_timescale", currentSettingValue);
                PlaySettingsManager.TimeScaleLevel = value;
            }
            else if (currentSettingIdentifier == "OP_playsetting_harvesttime")
            {
                string value = ConvertPlaySettingString("OP_playsetting_timescale", currentSettingValue);
                PlaySettingsManager.PlantGrowthSpeedLevel = value;
            }
            else if (currentSettingIdentifier.StartsWithFast("OP_playsetting")) //Order these if statements in such a way that this is the last if statement!
            {
                if (!isPreview)
                {
                    CurrentData.gameplayConfiguration.TryApplySetting(currentSettingIdentifier, currentSettingValue);
                }
            }

            // Saves even for identifiers that matched no branch above.
            if (!isPreview)
            {
                SaveSettings(CurrentData, null);
            }
        }
    }

    public void OnRequestSettingsEvent(Action<List<GameSettingObject>> response)
    {
        // Before loading finishes, the menu receives an empty list rather than no answer.
        if (!SettingDataIsLoaded)
        {
            response(new List<GameSettingObject>());
            return;
        }

        // The localization is stored as a localization string but shown to the menu as a language
        // name, the reverse of the conversion in ChangeSettings.
        string localization = TSLocalization.Instance.GetLanguageNameFromString(CurrentData.localization);
        List<GameSettingObject> settingObjectList = new List<GameSettingObject>();
        settingObjectList.AddRange(CurrentData.qualityConfiguration.ToGameSettingObjects());
        settingObjectList.AddRange(CurrentData.audioConfiguration.ToGameSettingObjects());
        settingObjectList.Add(new GameSettingObject("OP_playsetting_language", localization));
        settingObjectList.AddRange(CurrentData.gameplayConfiguration.ToGameSettingObjects());

        // Play settings are included only while a PlaySettingsManager exists.
        if (PlaySettingsManager.Exists)
        {
            settingObjectList.AddRange(PlaySettingsManager.ToGameSettingObjects());
        }

        settingObjectList.AddRange(CurrentData.tobiiConfiguration.ToGameSettingObjects());
        response(settingObjectList);
    }

    /// <summary>
    /// Maps "normal" to "play_level_2" and "fast" to "play_level_3". Any other value, and any
    /// setting name not listed, gives "play_level_1".
    /// </summary>
    public string ConvertPlaySettingString(string settingName, string value)
    {
        string outputString = "play_level_1";
        switch (settingName)
        {
            case "OP_playsetting_timescale":
                if (value == "normal")
                {
                    outputString = "play_level_2";
                }
                else if (value == "fast")
                {
                    outputString = "play_level_3";
                }
                break;
            case "OP_playsetting_harvesttime":
                if (value == "normal")
                {
                    outputString = "play_level_2";
                }
                else if (value == "fast")
                {
                    outputString = "play_level_3";
                }
                break;
        }

        return outputString;
    }
    #endregion

    #region Gameplay configuration
    /// <summary>
    /// Falls back to the current culture while no data is loaded. Euro formats with nl-NL; Dollar,
    /// or any unlisted value, uses en-US. A new CultureInfo is built on every call.
    /// </summary>
    public CultureInfo GetCurrencyCulture()
    {
        if (CurrentData == null)
        {
            return CultureInfo.CurrentCulture;
        }

        if (CurrentData.gameplayConfiguration == null)
        {
            return CultureInfo.CurrentCulture;
        }

        switch (CurrentData.gameplayConfiguration.currency)
        {
            case GameplayConfiguration.Currency.Euro:
                return new CultureInfo("nl-NL");

            case GameplayConfiguration.Currency.Dollar:
            default:
                return new CultureInfo("en-US");
        }
    }

    /// <summary>
    /// Imperial uses en-US, while Metric and any unlisted value use nl-NL. Returns the current
    /// culture until data is loaded.
    /// </summary>
    public CultureInfo GetMeasurementCulture()
    {
        if (CurrentData == null)
        {
            return CultureInfo.CurrentCulture;
        }

        if (CurrentData.gameplayConfiguration == null)
        {
            return CultureInfo.CurrentCulture;
        }

        switch (CurrentData.gameplayConfiguration.measurement)
        {
            case GameplayConfiguration.Measurement.Imperial:
                return new CultureInfo("en-US");

            case GameplayConfiguration.Measurement.Metric:
            default:
                return new CultureInfo("nl-NL");
        }
    }

    /// <summary>
    /// Twelve-hour uses en-US, while twenty-four-hour and any unlisted value use nl-NL. Returns the
    /// current culture until data is loaded.
    /// </summary>
    public CultureInfo GetTimeCulture()
    {
        if (CurrentData == null)
        {
            return CultureInfo.CurrentCulture;
        }

        if (CurrentData.gameplayConfiguration == null)
        {
            return CultureInfo.CurrentCulture;
        }

        switch (CurrentData.gameplayConfiguration.timeNotation)
        {
            case GameplayConfiguration.TimeNotation.twelveHour:
                return new CultureInfo("en-US");

            case GameplayConfiguration.TimeNotation.twentyFourHour:
            default:
                return new CultureInfo("nl-NL");
        }
    }
    #endregion

    #region Cheats

    /// <summary>
    /// Loads the given localization at once. It is stored and saved only when the load succeeds and
    /// updateSettings is true.
    /// </summary>
    [CommandHandler(Name = "LocalizationTo")]
    static void LocalizationToCheat([Autocomplete(typeof(SettingManager), "LocalizationToAutoComplete")]string languageString, bool updateSettings)
    {
        bool succes = TSLocalization.Instance.LoadLocalization(languageString);
        if (succes && updateSettings)
        {
            SettingManager.Instance.CurrentData.localization = languageString;
            SettingManager.Instance.SaveSettings(SettingManager.Instance.CurrentData, null);
        }
    }

    /// <summary>
    /// Offers these localization strings as completions for the command's language argument.
    /// </summary>
    public static IEnumerable<string> LocalizationToAutoComplete()
    {
        return new[] { "en-US", "fr-FR", "it-IT", "de-DE", "es-ES", "pt-BR", "ru-RU", "zh-cn", "pl-PL", "ar-AE", "ro", "nl-NL", "tr-TR", "ja-JP", "zh-tw", "ko-KR" };
    }
    #endregion

    /// <summary>
    /// Shortcut to the PlaySettingsManager singleton, used by ChangeSettings and
    /// OnRequestSettingsEvent.
    /// </summary>
    private PlaySettingsManager PlaySettingsManager => PlaySettingsManager.Instance;
}
