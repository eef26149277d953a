/*
 * Drives the game's settings code the way its views do and checks the results in the engine.
 * Values are changed, then previewed, then applied through GameSettingsManager. A program restart
 * then shows which values come back from storage. Console commands set the quality preset and the
 * language. The pause menu's settings view has one value stepped and applied. The Tobii apply
 * event is subscribed to a local in one test and removed in finally, so later tests never write
 * into it.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Settings changed through GameSettingsManager and kept in settings.farm; language and quality from the console.
/// </summary>
public class SettingsTests
{
    private static void Start()
    {
        // Resets the boot state and loads the main menu, then waits up to 600 frames until the
        // scene's initializers have finished, the quality manager exists and the stored settings
        // are loaded.
        Boot.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Assert.True(Boot.Frames(600, () => SceneInitializer.AllCompleted && QualityManager.Exists && SettingManager.Instance.SettingDataIsLoaded));
    }

    /// <summary>
    /// The settings view's path: the table's cells report changes, then Apply previews and applies them.
    /// </summary>
    private static void Apply(params (string id, string value)[] changes)
    {
        // Each pair is marked changed as a cell at index 0 with the sheet's option for that id.
        // The preview must start before the apply. With no pairs, only what is still marked
        // changed is applied.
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
            // The asserts below trace the mapping: "fast" time scale reads back as play_level_3,
            // and "imperial" measurement as the en-US culture.
            Apply(("OP_video_lod", "0.75"), ("OP_audio_music_volume", "40"), ("OP_playsetting_timescale", "fast"),
                ("OP_playsetting_measurement", "imperial"), ("OP_tobii_clean_ui", "off"));
            Assert.Equal(0.75f, QualitySettings.lodBias);
            Assert.Equal("play_level_3", PlaySettingsManager.Instance.TimeScaleLevel);
            Assert.Equal("en-US", SettingManager.Instance.GetMeasurementCulture().Name);
            Assert.False(tobii.cleanUIEnabled);
            // Going back without applying drops the change: a later Apply does not carry it.
            GameSettingsManager.Instance.RequestSettings(null);
            Boot.Frames(1);
            // Music is set to 10, then the preview is reverted and the changes cleared. The empty
            // Apply below therefore leaves the earlier 40.
            GameSettingsManager.Instance.SetSettingChanged(new SettingsCellData(0, DataSheet.GameOptionModel.GetById("OP_audio_music_volume"), "10", null));
            GameSettingsManager.Instance.RevertPreviewChangedSettings();
            GameSettingsManager.Instance.ClearChangedSettings();
            Apply();
            Assert.Equal(40f, SettingManager.Instance.CurrentData.audioConfiguration.musicVolume);

            // LOD bias is moved off 0.75 before the restart. Reading 0.75 afterwards then shows
            // that the value was loaded from the saved settings, not left in the engine.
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
    private static T Shown<T>() where T : FENRIREX.TSViewController
    {
        T view = null;
        // The lambda keeps the view it found, so the same object that passed the check is
        // returned.
        Assert.True(Boot.Frames(120, () => (view = Object.FindObjectOfType<T>()) != null && view.NavigationController.TopViewController == view && !view.NavigationController.IsInTransition));
        return view;
    }

    /// <summary>
    /// In the game scene, the view of the pause menu's button (the menu action opens the pause menu).
    /// </summary>
    internal static T Pause<T>(string button) where T : FENRIREX.TSViewController
    {
        // Boots the game scene, waiting up to 600 frames for Level.Started. The button is then
        // clicked through its listener.
        Assert.True(Boot.Scene("GameScene", 600, Level.Started));
        Boot.Press("UIMenu");
        Shown<PauseMenuViewController>().transform.Find(button).GetComponent<Button>().onClick.Invoke();
        return Shown<T>();
    }

    /// <summary>
    /// The pause menu's settings view, audio tab (two tabs on): from the stored 100, one step down
    /// on the master volume slider (its left button) and the Apply action give a master volume of 95.
    /// </summary>
    [Fact]
    public void OneStepDownOnTheMasterVolumeSliderIsApplied()
    {
        SettingsViewController settings = Pause<SettingsViewController>("Settings");
        // Two tab steps reach the audio tab. Its first cell is checked by name to be the master
        // volume.
        Boot.Press("UINextTab");
        Boot.Press("UINextTab");
        Transform cell = settings.GetComponentInChildren<SettingsTableCell>().transform;
        Assert.Equal(TSLocalization.GetTranslation("op_audio_master_volume_name"), cell.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("100%", cell.Find("Progress/Value").GetComponent<TMPro.TextMeshProUGUI>().text);
        cell.Find("Progress/Left").GetComponent<Button>().onClick.Invoke();
        // One frame passes between the slider step and the Apply action. The asserts tie one step
        // to 5 points, from 100 to 95.
        Boot.Frames(1);
        Boot.Press("UIApply");
        Assert.Equal(95f, SettingManager.Instance.CurrentData.audioConfiguration.masterVolume);
    }

    [Fact]
    public void QualityPresetFromTheConsoleReachesTheEngine()
    {
        Start();
        // Boot.Log captures the output here, so the lines written by Quality_LogCurrent can be
        // matched below.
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
        // With false, French holds only for this run and the restart brings back English. With
        // true, French survives the restart.
        Assert.True(CommandHandlers.Execute("LocalizationTo fr-FR false"));
        Assert.Equal("Produit vendu", TSLocalization.GetTranslation("market_product_sold_title"));
        PlatformTests.Restart();
        Assert.Equal("Product sold", TSLocalization.GetTranslation("market_product_sold_title"));
        Assert.True(CommandHandlers.Execute("LocalizationTo fr-FR true"));
        PlatformTests.Restart();
        Assert.Equal("Produit vendu", TSLocalization.GetTranslation("market_product_sold_title"));
    }
}
