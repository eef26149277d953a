/*
 * Shows stamina, game time and player money on the HUD, refreshed from Update only while shown and
 * while the world and player group managers exist. Time and money texts are rewritten only when
 * their displayed value changes. A settings-applied event forces the time to be re-formatted after
 * format changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class HUDPlayerInfoView : HUDViewBase
{
    [SerializeField] private Image progressBarStamina = null;
    [SerializeField] private TextMeshProUGUI textGameTime = null;
    [SerializeField] private TextMeshProUGUI textPlayerCurrency = null;


    /// <summary>
    /// -1 never matches a real hour or minute, so the first update always writes the time.
    /// </summary>
    private int timePreviousHours = -1;
    private int timePreviousMinutes = -1;

    /// <summary>
    /// Last formatted money string; the text is rewritten only when this differs.
    /// </summary>
    private string oldCurrency = "0";

    //--------------------
    // ##### PUBLIC #####
    //--------------------

    System.Collections.IEnumerator Start()
    {
        // Subscribing waits until the settings manager has loaded, so its Instance is usable.
        yield return SingleSceneSingleton<GameSettingsManager>.WaitForLoaded();

        // subscribe to be updated whenever the player changes settings (time and date formats):
        SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent += UpdateTimeText;
    }

    void OnDestroy()
    {
        // The manager may already be gone at teardown, so this unsubscribes only if it still
        // exists.
        if (SingleSceneSingleton<GameSettingsManager>.Exists)
        {
            SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent -= UpdateTimeText;
        }
    }

    void Update()
    {
        // Skips all work while hidden or before the world and player group managers exist.
        if (!isShowing || !SingleSceneSingleton<GameWorldManager>.Exists || !SingleSceneSingleton<PlayerGroupManager>.Exists) {
            return;
        }

        UpdateGameTime();
        SetWeatherIcon("");

        // Money is read only once the economy manager and its data exist.
        if (SingleSceneSingleton<PlayerEconomyManager>.Exists && PlayerEconomyManager.data != null) {
            SetPlayerCurrency(PlayerEconomyManager.data.GetMoneyAmount());
        }

        SetStaminaProgress(PlayerGroup.playerStamina.GetCurrentStaminaPercentage());
    }

    //---------------------
    // ##### PRIVATE #####
    //---------------------

    private void SetStaminaProgress(float progress) {
        progressBarStamina.fillAmount = progress;
    }

    private void UpdateGameTime() {
        if (TimeManager.Instance == null) {
            return;
        }

        DateTime dateTime = TimeManager.Instance.DateTime;

        // update time text only when the hour or minutes have changed
        if (dateTime.Hour == timePreviousHours && dateTime.Minute == timePreviousMinutes) {
            return;
        }

        timePreviousHours = dateTime.Hour;
        timePreviousMinutes = dateTime.Minute;

        string gameTimeString = TimeUtil.FormatTime(dateTime);
        textGameTime.SetText(gameTimeString);
    }

    /// <summary>
    /// Settings changes alter the format, not the clock, so this rewrites the text without checking
    /// the cached hour and minute.
    /// </summary>
    private void UpdateTimeText(System.Collections.Generic.List<GameSettingObject> list)
    {
        if (!TimeManager.Exists) {
            return;
        }

        DateTime dateTime = TimeManager.Instance.DateTime;

        string gameTimeString = TimeUtil.FormatTime(dateTime);
        textGameTime.SetText(gameTimeString);
    }

    private void SetWeatherIcon(string weatherState)
    {

    }

    private void SetPlayerCurrency(int newCurrency) {
        string currentCurrency = UnitsUtil.CurrencyToString(newCurrency);

        // Compares formatted strings, so a change that formats the same causes no text update.
        if (oldCurrency == currentCurrency) {
            return;
        }

        oldCurrency = currentCurrency;
        GUIUtil.SetText(textPlayerCurrency, currentCurrency);
    }

    private PlayerGroup PlayerGroup { get { return PlayerGroupManager.PlayerGroup; } }

    private PlayerEconomyManager PlayerEconomyManager {
        get { return SingleSceneSingleton<PlayerEconomyManager>.Instance; }
    }
}
