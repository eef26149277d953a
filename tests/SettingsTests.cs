using System.Collections.Generic;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9 to 11: settings changed through GameSettingsManager and kept in settings.farm; language and quality from the console.
/// </summary>
public class SettingsTests
{
    private static void Start()
    {
        Boot.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Assert.True(Boot.Frames(600, () => SceneInitializer.AllCompleted && QualityManager.Exists && SettingManager.Instance.SettingDataIsLoaded));
    }

    /// <summary>
    /// The settings view's path: the table's cells report changes, then Apply previews and applies them.
    /// </summary>
    private static void Apply(params (string id, string value)[] changes)
    {
        foreach ((string id, string value) in changes)
        {
            GameSettingsManager.Instance.SetSettingChanged(new SettingsCellData(0, DataSheet.GameOptionModel.GetById(id), value, null));
        }
        GameSettingsManager.Instance.StartPreviewChangedSettings();
        GameSettingsManager.Instance.ApplyPreviewedSettings();
    }

    [Fact]
    public void AppliedSettingsTakeEffectAndAreReadOnTheNextStart()
    {
        Start();
        TobiiConfiguration tobii = default;
        System.Action<TobiiConfiguration> onTobii = c => tobii = c;
        TobiiSettingManager.OnApplySettings += onTobii;
        try
        {
            Apply(("OP_video_lod", "0.75"), ("OP_audio_music_volume", "40"), ("OP_playsetting_timescale", "fast"),
                ("OP_playsetting_measurement", "imperial"), ("OP_tobii_clean_ui", "off"));
            Assert.Equal(0.75f, QualitySettings.lodBias);
            Assert.Equal("play_level_3", PlaySettingsManager.Instance.TimeScaleLevel);
            Assert.Equal("en-US", SettingManager.Instance.GetMeasurementCulture().Name);
            Assert.False(tobii.cleanUIEnabled);
            // Going back without applying drops the change: a later Apply does not carry it.
            GameSettingsManager.Instance.RequestSettings(null);
            Boot.Frames(1);
            GameSettingsManager.Instance.SetSettingChanged(new SettingsCellData(0, DataSheet.GameOptionModel.GetById("OP_audio_music_volume"), "10", null));
            GameSettingsManager.Instance.RevertPreviewChangedSettings();
            GameSettingsManager.Instance.ClearChangedSettings();
            Apply();
            Assert.Equal(40f, SettingManager.Instance.CurrentData.audioConfiguration.musicVolume);

            QualitySettings.lodBias = 1f;
            PlatformTests.Restart();
            Assert.True(Boot.Frames(600, () => QualityManager.Exists && SettingManager.Instance.SettingDataIsLoaded && SceneInitializer.AllCompleted));
            Assert.Equal(0.75f, QualitySettings.lodBias);
            Assert.Equal(40f, SettingManager.Instance.CurrentData.audioConfiguration.musicVolume);
            Assert.Equal("en-US", SettingManager.Instance.GetMeasurementCulture().Name);
            Assert.False(tobii.cleanUIEnabled);
        }
        finally
        {
            TobiiSettingManager.OnApplySettings -= onTobii;
        }
    }

    /// <summary>
    /// The settings view's volume slider: from the stored 100, one step down (its left button) and
    /// Apply give a master volume of 95.
    /// </summary>
    [Fact]
    public void OneStepDownOnTheMasterVolumeSliderIsApplied()
    {
        Start();
        List<GameSettingObject> values = null;
        GameSettingsManager.Instance.RequestSettings(v => values = v);
        Assert.True(Boot.Frames(60, () => values != null));
        DataGameOption row = DataSheet.GameOptionModel.GetById("OP_audio_master_volume");
        SettingsCellData cell = null;
        cell = new SettingsCellData(0, row, values.Find(s => s.identifier == row.identifier).currentValue, i => GameSettingsManager.Instance.SetSettingChanged(cell));
        Assert.Equal("100", cell.CurrentValue);
        // The settings cell's progress view, shown with percentages for a ProgressPerc row.
        ProgressbarView view = new ProgressbarView { objectContainer = new GameObject("Progress"), ShowPercentage = row.ViewType == SettingsOptionType.ProgressPerc };
        SceneBuilders.Set(view, "slider", view.objectContainer.AddComponent<UnityEngine.UI.Slider>());
        UnityEngine.UI.Button left = new GameObject("Left").AddComponent<UnityEngine.UI.Button>();
        SceneBuilders.Set(view, "buttonLeft", left);
        view.SetViewData(cell, false);
        left.onClick.Invoke();
        GameSettingsManager.Instance.StartPreviewChangedSettings();
        GameSettingsManager.Instance.ApplyPreviewedSettings();
        Assert.Equal(95f, SettingManager.Instance.CurrentData.audioConfiguration.masterVolume);
    }

    [Fact]
    public void QualityPresetFromTheConsoleReachesTheEngine()
    {
        Start();
        System.IO.StringWriter log = Boot.Log();
        Assert.True(CommandHandlers.Execute("QualityToPreset PCLow"));
        Assert.True(CommandHandlers.Execute("Quality_LogCurrent"));
        Assert.Equal(0.5f, QualitySettings.lodBias);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(2, QualitySettings.masterTextureLimit);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Contains("lodBias: 0.5", log.ToString());
        Assert.Contains("textureQuality: Quarter", log.ToString());
    }

    [Fact]
    public void LanguageFromTheConsoleIsKeptOnlyWhenAsked()
    {
        Start();
        Assert.True(CommandHandlers.Execute("LocalizationTo fr-FR false"));
        Assert.Equal("Produit vendu", TSLocalization.GetTranslation("market_product_sold_title"));
        PlatformTests.Restart();
        Assert.Equal("Product sold", TSLocalization.GetTranslation("market_product_sold_title"));
        Assert.True(CommandHandlers.Execute("LocalizationTo fr-FR true"));
        PlatformTests.Restart();
        Assert.Equal("Produit vendu", TSLocalization.GetTranslation("market_product_sold_title"));
    }
}
