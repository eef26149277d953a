using FENRIREX;
using UnityEngine;

/// <summary>
/// Runs before default scripts so the settings exist before other GUI components read them in
/// Awake.
/// </summary>
[DefaultExecutionOrder(-100)]
public class FENRIREXSettingsImplementation : FENRIREXSettings
{
    protected override void Awake()
    {
        base.Awake();
        // The debug level is set after base.Awake, so it replaces any level the base applied.
        DebugLevel = DebugLogLevels.Verbose;
    }

    /// <summary>
    /// Called when TSAudio by string effect is supposed to play.
    /// </summary>
    /// <param name="audioName">The name of the audio to play.</param>
    protected override void OnPlayAudioByStringEffect(string audioName)
    {
        // Effects are played by name, so the name must match an entry known to AudioController.
        AudioController.Play(audioName);
    }

    /// <summary>
    /// Called when TSAudio by string effect should be stopped.
    /// </summary>
    /// <param name="audioName">The name of the audio to stop.</param>
    protected override void OnStopAudioByStringEffect(string audioName)
    {
        AudioController.Stop(audioName);
    }

    /// <summary>
    /// Gets icon platform settings.
    /// </summary>
    /// <returns>The settings.</returns>
    protected override IconPlatformSettings GetIconPlatformSettings()
    {
        // Icon settings are loaded from this Resources path, with the platform picked from the
        // running platform.
        IconPlatformSettings settings = new IconPlatformSettings
        {
            dataResourcesPath = "GUI/IconPlatformSettings",
            targetPlatform = FENRIREXIconPlatform.GetCurrentRuntimePlatform(Application.platform)
        };

        return settings;
    }
}
