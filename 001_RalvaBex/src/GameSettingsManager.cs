/*
 * Keeps three lists of setting values (applied, previewed and pending) and moves values between
 * them for a settings screen. Listeners on RequestSettingsEvent supply the applied values.
 * SetSettingChanged records pending edits, and StartPreviewChangedSettings copies them into the
 * preview list and raises PreviewSettingsEvent. ApplyPreviewedSettings then merges the preview
 * into the applied list, while RevertPreviewChangedSettings and ClearChangedSettings resend the
 * applied list unchanged; each of these three raises ApplySettingsEvent with the applied list.
 * IsAnyChanged is true after an edit or a revert and false after a preview, clear or apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GameSettingsManager : SingleSceneSingleton<GameSettingsManager>
{
    public Action<List<GameSettingObject>> PreviewSettingsEvent;
    public Action<List<GameSettingObject>> ApplySettingsEvent;
    public Action<Action<List<GameSettingObject>>> RequestSettingsEvent;

    private List<GameSettingObject> settingsActualState = new List<GameSettingObject>();
    private List<GameSettingObject> settingsPreviewState = new List<GameSettingObject>();
    private List<GameSettingObject> settingsChangedState = new List<GameSettingObject>();

    public bool IsAnyChanged { get; private set; }

    protected override void Awake()
    {
        SetInstance(this);
    }

    public void RequestSettings(Action<List<GameSettingObject>> callback)
    {
        StartCoroutine(RequestSettingsRoutine(callback));
    }

    /// <summary>
    /// The coroutine runs synchronously up to its first yield, so with no subscribers the callback
    /// fires inside the RequestSettings call. Each subscriber gets one shared collector that
    /// appends its values and lowers the pending count, and the routine yields a frame at a time
    /// until the count reaches zero. Example: two subscribers answering with 3 and 2 entries take
    /// the count from 2 to 0 and leave a five-entry list.
    /// </summary>
    private IEnumerator RequestSettingsRoutine(Action<List<GameSettingObject>> callback)
    {
        settingsActualState.Clear();

        // Loop trough all event listeners, request the data of all the listeners
        if(RequestSettingsEvent != null)
        {
            var actions = RequestSettingsEvent.GetInvocationList();
            if(actions != null)
            {
                var invocationCount = actions.Length;

                RequestSettingsEvent((settingsData) =>
                {
                    settingsActualState.AddRange(settingsData);
                    --invocationCount;
                });

                // wait until all the calls have been returned
                while(invocationCount > 0)
                    yield return null;
            }
        }

        // Invoke the callback containing the result
        if(callback != null)
        {
            // The callback receives the manager's own applied list, not a copy.
            callback(settingsActualState);
        }
    }

    public void SetSettingChanged(SettingsCellData data)
    {
        IsAnyChanged = true;

        // There is one pending entry per identifier: a repeated edit replaces the earlier entry,
        // so only the latest value is kept.
        var index = settingsChangedState.FindIndex(s => s.identifier == data.GameOptionData.identifier);
        if(index == -1)
        {
            settingsChangedState.Add(new GameSettingObject(data.GameOptionData.identifier, data.CurrentValue));
        }
        else
        {
            settingsChangedState[index] = new GameSettingObject(data.GameOptionData.identifier, data.CurrentValue);
        }
    }

    public void StartPreviewChangedSettings()
    {
        IsAnyChanged = false;

        // Backup for cancel.
        settingsPreviewState = new List<GameSettingObject>(settingsChangedState);

        // Preview, not apply yet.
        PreviewSettingsEvent(settingsPreviewState);
    }

    public void RevertPreviewChangedSettings()
    {
        // Restores the pending edits from the preview copy and resends the applied values, so
        // listeners drop the preview while the edits stay pending; that is why IsAnyChanged goes
        // back to true.
        IsAnyChanged = true;

        settingsChangedState = new List<GameSettingObject>(settingsPreviewState);
        settingsPreviewState.Clear();
        ApplySettingsEvent(settingsActualState);
    }

    public void ClearChangedSettings()
    {
        IsAnyChanged = false;

        settingsChangedState.Clear();
        ApplySettingsEvent(settingsActualState);
    }

    public void ApplyPreviewedSettings()
    {
        IsAnyChanged = false;

        // The applied state merges the previewed entries into the earlier applied values.
        var mergedState = new List<GameSettingObject>(settingsActualState);
        // Example: applied [volume=50, quality=high] with preview [volume=70, vsync=on] gives
        // [volume=70, quality=high, vsync=on]. Only previewed entries reach the applied state,
        // because the pending list is cleared below.
        foreach(var setting in settingsPreviewState)
        {
            var index = mergedState.FindIndex(s => s.identifier == setting.identifier);
            if(index == -1)
                mergedState.Add(setting);
            else
                mergedState[index] = setting;
        }
        // A new list replaces the applied one, so lists handed out earlier keep the old values.
        settingsActualState = mergedState;
        settingsPreviewState.Clear();
        settingsChangedState.Clear();
        ApplySettingsEvent(settingsActualState);
    }
}
