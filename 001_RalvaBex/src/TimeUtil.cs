/*
 * Static formatting helpers that turn seconds, dates, time spans and clock times into display
 * strings. The culture comes from SettingManager's time culture and the text direction from
 * TSLocalization.
 */
using Opencoding.Console;
using System;
using System.Globalization;
using UnityEngine;

public class TimeUtil
{
    /// <summary>
    /// Shared scratch value that every call resets, so no earlier result carries over.
    /// </summary>
    private static DateTime stringTime = new DateTime();

    public static string GetStringTimeFormSeconds(int seconds)
	{
		// Example: 125 seconds gives 00:02:05 on the default date, so mm:ss prints 02:05, while
		// 3725 gives 01:02:05. From 86400 seconds up the day rolls over and only the hour within
		// the day shows; 90000 gives 01:00:00.
		stringTime = default(DateTime);
		stringTime = stringTime.AddSeconds(seconds);

		if (stringTime.Hour == 0)
		{
			return stringTime.ToString("mm:ss", CurrentCultureInfo);
		} 
		
        return stringTime.ToString("HH:mm:ss", CurrentCultureInfo);
	}

    public static string GetFullDateTimeString(DateTime dateTime)
    {
        // Right-to-left languages get the g pattern (short date, short time) instead of f (long
        // date, short time).
        if (!TSLocalization.Instance.CurrentLanguage.isRightToLeft)
        {
            return dateTime.ToString("f", CurrentCultureInfo);
        }
        else
        {
            return dateTime.ToString("g", CurrentCultureInfo);
        }
    }

    public static string GetTimeSpanwString(TimeSpan timeSpan)
    {
        // Takes the components, not totals: 1 day and 2 hours gives days 1 and hours 2. Each unit
        // word is singular only for exactly 1.
        int days = timeSpan.Days;
        int hours = timeSpan.Hours;
        int minutes = timeSpan.Minutes;

        string dayString = TSLocalization.GetTranslation(days == 1 ? "common_day" : "common_days");
        string hourString = TSLocalization.GetTranslation(hours == 1 ? "common_hour" : "common_hours");
        string minuteString = TSLocalization.GetTranslation(minutes == 1 ? "common_minute" : "common_minutes");

        string timeString = TSLocalization.GetTranslation("time_played_structure");

        if (!TSLocalization.Instance.CurrentLanguage.isRightToLeft)
        {
            // The arguments alternate between a number and its unit word for the translated
            // pattern.
            return string.Format(timeString, days, dayString, hours, hourString, minutes, minuteString);
        }
        else
        {
            // For right-to-left languages the numbers pass through GUIUtil.ReverseString before
            // formatting.
            string days_r = GUIUtil.ReverseString(days.ToString());
            string hours_r = GUIUtil.ReverseString(hours.ToString());
            string minutes_r = GUIUtil.ReverseString(minutes.ToString());

            return string.Format(timeString, days_r, dayString, hours_r, hourString, minutes_r, minuteString);
        }
    }

    /// <summary>
    /// Formats the time.
    /// </summary>
    /// <param name="dateTime">Date time.</param>
    public static string FormatTime (DateTime dateTime)
    {
      // Only en-US gets 12-hour time with an AM or PM marker. No provider is passed, so ToString
      // formats with the thread's current culture rather than CurrentCultureInfo.
      if(CurrentCultureInfo.Name == "en-US")
        return dateTime.ToString ("hh:mm tt");
      else
        return dateTime.ToString ("HH:mm");
    }

    private static CultureInfo CurrentCultureInfo
    {
        get
        {
            return SettingManager.Instance.GetTimeCulture();
        }
    }
}
