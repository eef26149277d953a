/*
 * Opens a shop's options menu, or shows a closed popup outside the shop's hours. Awake reads the
 * opening and closing times for the shop category from the data sheet and converts them to decimal
 * hours. Each game minute, the current time is compared against those hours to set the closed
 * flag. The raw sheet texts are kept apart, so the display texts can be reformatted whenever game
 * settings are applied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public sealed class POIShop : PointOfInterest
{
    [SerializeField]
    private string shopCategory = string.Empty;
    [SerializeField]
    private string shopNameKey = string.Empty;
    /// <summary>
    /// Display versions of the hours: first the raw sheet text, later the output of
    /// TimeUtil.FormatTime.
    /// </summary>
    private string openingsTimeText;
    private string closingTimeText;
    private float openingsTime;
    private float closingTime;
    /// <summary>
    /// Starts false and changes only on a game-minute event, so the shop counts as open until the
    /// first minute ticks.
    /// </summary>
    private bool closed;
    private string sheetOpeningText;
    private string sheetClosingText;

    public override void PerformActionHandler()
    {
        base.PerformActionHandler();
        if (closed)
        {
            // The texts are refreshed just before use, so the popup shows them in the current
            // format even if no settings event has fired.
            UpdateTimeTexts(null);
            string content = string.Format(TSLocalization.GetTranslation("shop_closed_description", false, true), openingsTimeText, closingTimeText);
            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Immediate, "shop_closed_title", content, null);
        }
        else
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowOptionsMenu(shopCategory, shopNameKey);
        }
    }

    public override void ShowUIElementHandler()
    {
        base.ShowUIElementHandler();
    }

    public override void DisableUIElementHandler()
    {
        base.DisableUIElementHandler();
    }

    private void Awake()
    {
        closed = false;
        // Only the three listed categories load times. For any other category the texts stay
        // unset.
        switch (shopCategory)
        {
            case "Equipment":
                {
                    sheetOpeningText = openingsTimeText = DataSheet.SettingsModel.GetById("shop_equipment_openingtime").value;
                    sheetClosingText = closingTimeText = DataSheet.SettingsModel.GetById("shop_equipment_closingtime").value;
                    break;
                }
            case "Livestock":
                {
                    sheetOpeningText = openingsTimeText = DataSheet.SettingsModel.GetById("shop_livestock_openingtime").value;
                    sheetClosingText = closingTimeText = DataSheet.SettingsModel.GetById("shop_livestock_closingtime").value;
                    break;
                }
            case "Supplies":
                {
                    sheetOpeningText = openingsTimeText = DataSheet.SettingsModel.GetById("shop_supplies_openingtime").value;
                    sheetClosingText = closingTimeText = DataSheet.SettingsModel.GetById("shop_supplies_closingtime").value;
                    break;
                }
            default:
                break;
        }

        openingsTime = TimeStringToHours(openingsTimeText);
        closingTime = TimeStringToHours(closingTimeText);
    }

    protected override void Start()
    {
        base.Start();
        if (SingleSceneSingleton<TimeManager>.Exists)
        {
            SingleSceneSingleton<TimeManager>.Instance.OnGameMinuteEvent += OnGameMinutesPassed;
        }
        SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent += UpdateTimeTexts;
    }

    private void OnGameMinutesPassed(int minutes)
    {
        DateTime dateTime = SingleSceneSingleton<TimeManager>.Instance.DateTime;
        // The minute is not zero-padded, so 9:05 becomes "9:5", which TimeStringToHours reads as 9
        // + 5/60.
        string hoursString = dateTime.Hour + ":" + dateTime.Minute;
        float gameTime = TimeStringToHours(hoursString);
        // Both bounds are inclusive. With opening 8:00 and closing 17:30, the shop is open at
        // 17:30 (17.5) and closed at 17:31 (about 17.52).
        closed = gameTime < openingsTime || gameTime > closingTime;
    }

    /// <summary>
    /// Converts "H:M" to decimal hours: "8:30" gives 8 + 30/60 = 8.5. A string with a different
    /// number of colon-separated parts, or a part that fails to parse, gives 0.
    /// </summary>
    private float TimeStringToHours(string time)
    {
        string[] hoursAndMinutes = time.Split(':');
        float hours = 0;

        if (hoursAndMinutes.Length == 2)
        {
            float h;
            float m;
            if (float.TryParse(hoursAndMinutes[0], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out h) &&
                float.TryParse(hoursAndMinutes[1], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out m))
            {
                hours += h;
                hours += m / 60;
            }
        }
        else
        {
            Debug.LogError("Incorrect time format: \"" + time + "\".\nPlease use the following format instead: \"#:#:#\".");
        }

        return hours;
    }

    private void UpdateTimeTexts(List<GameSettingObject> list)
    {
        // Parses the sheet texts, not the display texts, because the display texts may already be
        // reformatted and no longer match "H:m".
        DateTime opening = DateTime.ParseExact(sheetOpeningText, "H:m", CultureInfo.InvariantCulture);
        DateTime closing = DateTime.ParseExact(sheetClosingText, "H:m", CultureInfo.InvariantCulture);
        openingsTimeText = TimeUtil.FormatTime(opening);
        closingTimeText = TimeUtil.FormatTime(closing);
    }

    /// <summary>
    /// Both the TimeManager event and the settings subscription are removed here.
    /// </summary>
    private void OnDestroy()
    {
        if (SingleSceneSingleton<TimeManager>.Exists)
        {
            SingleSceneSingleton<TimeManager>.Instance.OnGameMinuteEvent -= OnGameMinutesPassed;
        }
        if (SingleSceneSingleton<GameSettingsManager>.Exists)
        {
            SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent -= UpdateTimeTexts;
        }
    }
}
