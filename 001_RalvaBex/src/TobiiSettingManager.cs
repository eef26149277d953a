/*
 * Forwards eye-tracking settings to whatever code subscribes to the static OnApplySettings action.
 * Start first broadcasts the defaults and waits until SettingManager exists and has loaded data.
 * Then, on PC only, it broadcasts the stored configuration. SettingManager also calls
 * ApplyAllSettings when the menu changes these options.
 */
using System;
using System.Collections;
using UnityEngine;

public class TobiiSettingManager : SingleSceneSingleton<TobiiSettingManager>
{
    /// <summary>
    /// Static, so subscribers can register before any instance exists.
    /// </summary>
    public static Action<TobiiConfiguration> OnApplySettings;

    protected override void Awake()
    {
        SetInstance(this);
    }

    private IEnumerator Start()
    {
        ApplyAllSettings(TobiiConfiguration.Default);

        while (SettingManager == null || !SettingManager.SettingDataIsLoaded)
        {
            yield return null;
        }

        if (PlatformUtil.IsPC)
        {
            ApplyAllSettings(SettingManager.CurrentData.tobiiConfiguration);
        }
    }
    private SettingManager SettingManager
    {
        get
        {
            // Null when no SettingManager singleton exists, which the callers treat the same as
            // data not yet loaded.
            return SingleSceneSingleton<SettingManager>.Exists ? SettingManager.Instance : null;
        }
    }

    public void ApplyAllSettings(TobiiConfiguration configuration)
    {
        if (OnApplySettings != null)
        {
            OnApplySettings(configuration);
        }
    }

    public TobiiConfiguration GetConfiguration()
    {
        // Falls back to the defaults until settings are loaded.
        if (SettingManager == null || !SettingManager.SettingDataIsLoaded)
        {
            return TobiiConfiguration.Default;
        }

        return SettingManager.CurrentData.tobiiConfiguration;
    }
}
