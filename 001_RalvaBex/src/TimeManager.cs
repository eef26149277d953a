/*
 * Keeps the game's clock. Each frame it advances an in-game DateTime by real frame time multiplied
 * by a time factor, which comes from the play settings or from a cheat override. It then raises
 * minute, hour, day and week events, each with the number of units that passed. The date lives in
 * the public Year, Month, Day and fractional Hour fields, which the dateTime property packs and
 * unpacks. Awake registers with the scene initializer, the sky-cycle override, the save-data
 * handler and the console commands, and OnDestroy undoes those registrations. Start waits for save
 * data, whose load callbacks set the clock and the last-seen counters before the initializer is
 * told to complete.
 */
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : SingleSceneSingleton<TimeManager>
{
    [SerializeField]
    private SceneInitializer sceneInitializer;

    /// <summary>
    /// Game seconds per real second. It stays 0, so time stands still, until Update first finds
    /// PlaySettingsManager with difficulty data. Example: 60 means one real second advances the
    /// clock one game minute.
    /// </summary>
    private float timeFactor;
    /// <summary>
    /// Clock value at the end of the last trigger check; CountDays measures the Mondays crossed
    /// from here.
    /// </summary>
    private System.DateTime lastDateTime;
    /// <summary>
    /// Game time when this save began. It is saved and loaded with the clock and feeds the
    /// played-time properties.
    /// </summary>
    private System.DateTime startPlayingTime;
    private JSONSaveGameDataHandler<TimeData> dataHandler;

    /// <summary>
    /// Minute, hour and day of month recorded by SetLastTimeStats. CheckNeedToTimeTrigger subtracts
    /// them from the current clock to count the units that passed.
    /// </summary>
    private int lastFrameMinute;
    private int lastFrameHour;
    private int lastDayNumber;
    private DayOfWeek previousFrameDay;
    /// <summary>
    /// Date built from the inspector fields and captured in Awake before they are overwritten. The
    /// sky cycle keeps using its day, month and year.
    /// </summary>
    private System.DateTime startTime;

    [Tooltip("Length of one day in minutes.")]
    [Range(1f, 24f)]
    public int defualtStartHour = 10;

    [Tooltip("Progress time at runtime.")]
    public bool progressTime = true;

    [Tooltip("Current hour of the day.")]
    public float Hour = 12f;

    [Tooltip("Current day of the month.")]
    public int Day = 15;

    [Tooltip("Current month of the year.")]
    public int Month = 6;

    [Tooltip("Current year.")]
    [TOD_Range(1f, 9999f)]
    public int Year = 2000;

    /// <summary>
    /// Static, so it outlives this instance. 0 means use the difficulty time scale; any other value
    /// replaces it.
    /// </summary>
    private static int cheatSpeed = 0;

    public event Action<int> OnGameMinuteEvent;
    public event Action<int> OnGameHourEvent;
    public event Action<int> OnGameDayEvent;
    public event Action OnGameWeekEvent;

    public System.DateTime dateTime
    {
        get
        {
            // Ticks 0 is 1 January of year 1, so each field adds its value minus one. Example:
            // Year 2000, Month 6, Day 15 and Hour 12.5 give 2000-06-15 12:30. Fields at 0 or below
            // are skipped.
            System.DateTime result = new System.DateTime(0L, DateTimeKind.Utc);

            if (Year > 0)
            {
                result = result.AddYears(Year - 1);
            }

            if (Month > 0)
            {
                result = result.AddMonths(Month - 1);
            }

            if (Day > 0)
            {
                result = result.AddDays(Day - 1);
            }

            if (Hour > 0f)
            {
                result = result.AddHours(Hour);
            }

            return result;
        }
        set
        {
            Year = value.Year;
            Month = value.Month;
            Day = value.Day;
            // Hour keeps minutes, seconds and milliseconds as a fraction so the getter can rebuild
            // the full time. Example: 14:30:00 becomes 14.5.
            Hour = value.Hour + value.Minute / 60f + value.Second / 3600f + value.Millisecond / 3600000f;
        }
    }

    protected override void Awake()
    {
        SetInstance(this);
        sceneInitializer.WaitForCompletion(this.name);

        // Must run before the next line, which replaces the inspector date with the system clock.
        startTime = dateTime;
        dateTime = System.DateTime.Now;

        // Gives the sky its time through TODSkyOverrideTimeCycleFunc; OnDestroy removes it again.
        TOD_Sky.OverrideTimeCycleFunc += TODSkyOverrideTimeCycleFunc;

        // The load callbacks set the clock from saved ticks or from defaults, and OnWillSaveData
        // writes it back before a save.
        dataHandler = new JSONSaveGameDataHandler<TimeData>(SaveGameDataTypes.TimeData, "Time");
        dataHandler.OnDefaultDataLoaded += OnDefaultDataLoaded;
        dataHandler.OnDataLoaded += OnDataLoaded;
        dataHandler.OnWillSaveData += OnWillSaveData;

        CommandHandlers.RegisterCommandHandlers(typeof(TimeManager));
    }

    protected override void OnDestroy()
    {
        TOD_Sky.OverrideTimeCycleFunc -= TODSkyOverrideTimeCycleFunc;
        dataHandler.RemoveDataHandler();
        CommandHandlers.UnregisterCommandHandlers(typeof(TimeManager));

        base.OnDestroy();
    }

    private IEnumerator Start()
    {
        // The callbacks attached in Awake are already in place when the handler is added here.
        dataHandler.AddDataHandler();
        yield return dataHandler.WaitDataIsLoaded();

        // Seeds the week check with the loaded time so the first trigger check does not count
        // Mondays back from DateTime.MinValue.
        lastDateTime = DateTime;
        previousFrameDay = dateTime.DayOfWeek;

        // Completes the wait registered in Awake only once the clock holds the loaded data.
        sceneInitializer.Complete(this.name);
    }

    private void OnDefaultDataLoaded()
    {
        dateTime = System.DateTime.Now;
        // A new save starts on today's real date at defualtStartHour. Example: 10 gives today at
        // 10:00.
        TimeSpan startHour = new TimeSpan(defualtStartHour, 0, 0);
        dateTime = dateTime.Date + startHour;
        startPlayingTime = new System.DateTime(dateTime.Ticks);
        // Resets the last-seen counters to the new time so the first trigger check reports no
        // elapsed units.
        SetLastTimeStats();
    }

    private void OnDataLoaded()
    {
        dateTime = new System.DateTime(dataHandler.Data.timeTicks);
        startPlayingTime = new System.DateTime(dataHandler.Data.startTimeTicks);
        SetLastTimeStats();
    }

    private void OnWillSaveData()
    {
        dataHandler.Data.timeTicks = dateTime.Ticks;
        dataHandler.Data.startTimeTicks = startPlayingTime.Ticks;
    }

    private void Update()
    {
        // Without play settings, timeFactor keeps its last value.
        if (PlaySettingsManager.Exists && PlaySettingsManager.Instance.CurrentDifficultyData != null)
        {
            string timeScaleLevel = PlaySettingsManager.Instance.TimeScaleLevel;
            float gameTimeScale = DataSheet.PlaySettingsModel.GetGametimeScaleById(timeScaleLevel);

            if (cheatSpeed == 0)
            {
                timeFactor = gameTimeScale;
            }
            else
            {
                timeFactor = cheatSpeed;
            }
        }

        if (progressTime)
        {
            // Example: a 0.02 s frame at factor 60 adds 1.2 game seconds.
            dateTime = dateTime.AddSeconds(Time.deltaTime * timeFactor);
            CheckNeedToTimeTrigger();
        }
    }

    private void CheckNeedToTimeTrigger()
    {
        // The difference is negative when the month rolled over, and adding the length of the
        // month just left corrects it. Example: 31 January to 1 February gives 1 - 31 + 31 = 1.
        int passedDays = dateTime.Day - lastDayNumber;
        if (passedDays < 0)
        {
            System.DateTime previousMonth = dateTime.AddMonths(-1);
            passedDays += System.DateTime.DaysInMonth(previousMonth.Year, previousMonth.Month);
        }
        // Each larger unit is folded into the smaller one, so the counts are totals. Example:
        // 23:50 to 00:10 the next day gives 0 - 23 + 24 = 1 hour and 10 - 50 + 60 = 20 minutes.
        int passedHours = dateTime.Hour - lastFrameHour + passedDays * 24;
        int passedMinutes = dateTime.Minute - lastFrameMinute + passedHours * 60;

        // Each event fires only for a positive count, and all three can fire in the same call.
        if (passedMinutes > 0 && OnGameMinuteEvent != null)
        {
            OnGameMinuteEvent(passedMinutes);
        }

        if (passedHours > 0 && OnGameHourEvent != null)
        {
            OnGameHourEvent(passedHours);
        }

        if (passedDays > 0 && OnGameDayEvent != null)
        {
            OnGameDayEvent(passedDays);
        }

        // CountDays stays above 0 for every frame the clock sits on Monday. The guard below lets
        // the event fire once, on entering Monday, and skips later frames where the previous frame
        // was Monday and at most one day passed.
        if (CountDays(DayOfWeek.Monday, lastDateTime, dateTime) > 0)
        {
            bool mondayAlreadyHandled = previousFrameDay == DayOfWeek.Monday
                && (dateTime.DayOfWeek == DayOfWeek.Monday || dateTime.DayOfWeek == DayOfWeek.Tuesday)
                && passedDays <= 1;

            if (!mondayAlreadyHandled && OnGameWeekEvent != null)
            {
                OnGameWeekEvent();
            }
        }

        // Updated after the events so the next call measures from this time.
        previousFrameDay = dateTime.DayOfWeek;
        lastDateTime = DateTime;
        SetLastTimeStats();
    }

    /// <summary>
    /// Each whole week in the span counts one occurrence. The leftover whole days add one more if
    /// they reach back from end's weekday to day. Example: Sunday to the Tuesday two days later
    /// gives 0 weeks and remainder 2; Tuesday minus Monday is 1, and 2 &gt;= 1, so the result is 1.
    /// A zero span on a Monday also returns 1.
    /// </summary>
    private int CountDays(DayOfWeek day, System.DateTime start, System.DateTime end)
    {
        TimeSpan span = end - start;
        int count = (int)Math.Floor(span.TotalDays / 7d);
        int remainder = (int)(span.TotalDays % 7d);

        int sinceDay = (int)end.DayOfWeek - (int)day;
        if (sinceDay < 0)
        {
            sinceDay += 7;
        }

        if (remainder >= sinceDay)
        {
            count++;
        }

        return count;
    }

    private void SetLastTimeStats()
    {
        lastFrameMinute = dateTime.Minute;
        lastFrameHour = dateTime.Hour;
        lastDayNumber = dateTime.Day;
    }

    /// <summary>
    /// Measured in game time; the result is negative when lastTime is after the clock.
    /// </summary>
    public float GetHoursSinceDate(System.DateTime lastTime)
    {
        System.DateTime now = DateTime;
        TimeSpan elapsed = now - lastTime;

        return (float)elapsed.TotalHours;
    }

    /// <summary>
    /// Maps each weekday to its localization key.
    /// </summary>
    public string DayOfWeekToKey(DayOfWeek day)
    {
        switch (day)
        {
            case DayOfWeek.Sunday:
                return "day_sunday";
            case DayOfWeek.Monday:
                return "day_monday";
            case DayOfWeek.Tuesday:
                return "day_tuesday";
            case DayOfWeek.Wednesday:
                return "day_wednesday";
            case DayOfWeek.Thursday:
                return "day_thursday";
            case DayOfWeek.Friday:
                return "day_friday";
            case DayOfWeek.Saturday:
                return "day_saturday";
            default:
                return "day index out of range";
        }
    }

    /// <summary>
    /// Runs the trigger check at once so a skip raises each event a single time with the full
    /// count. Example: 8 hours gives OnGameHourEvent(8) and OnGameMinuteEvent(480).
    /// </summary>
    public void AddHours(double hoursToAdd)
    {
        dateTime = DateTime.AddHours(hoursToAdd);
        Instance.CheckNeedToTimeTrigger();
    }

    public System.DateTime DateTime
    {
        get
        {
            return dateTime;
        }
    }

    public System.DateTime StartPlayingTime
    {
        get
        {
            return startPlayingTime;
        }
    }

    /// <summary>
    /// Played time is game time since startPlayingTime, so it scales with timeFactor.
    /// </summary>
    public double PlayedTimeInSeconds
    {
        get
        {
            return (dateTime - startPlayingTime).TotalSeconds;
        }
    }

    public double PlayedTimeInHours
    {
        get
        {
            return (dateTime - startPlayingTime).TotalHours;
        }
    }

    public TimeSpan PlayerTime
    {
        get
        {
            return dateTime - startPlayingTime;
        }
    }

    /// <summary>
    /// Game seconds elapsed this frame, using the same factor that Update applies.
    /// </summary>
    public float GameDeltaTime
    {
        get
        {
            return Time.deltaTime * timeFactor;
        }
    }

    /// <summary>
    /// Gives the sky the current hour, with minutes and seconds as a fraction, but the day, month
    /// and year of startTime. The sky date therefore stays fixed while its hour follows the clock.
    /// Returns a default DateTime when no instance exists.
    /// </summary>
    private System.DateTime TODSkyOverrideTimeCycleFunc()
    {
        if (!Exists)
        {
            return new System.DateTime();
        }

        TOD_CycleParameters cycle = new TOD_CycleParameters();
        System.DateTime current = dateTime;
        cycle.Hour = current.Hour;
        cycle.Hour += dateTime.Minute / 60f;
        cycle.Hour += dateTime.Second / 60f / 60f;
        cycle.Day = startTime.Day;
        cycle.Month = startTime.Month;
        cycle.Year = startTime.Year;

        return cycle.DateTime;
    }

    /// <summary>
    /// Console command that pauses or resumes the clock. While it is off, Update neither advances
    /// time nor runs the trigger check.
    /// </summary>
    [CommandHandler(Name = "Time_Progress")]
    private static void SetTimeProgress(bool state)
    {
        if (Exists)
        {
            Instance.progressTime = state;
        }
    }

    [CommandHandler(Name = "Time_SkipHours")]
    public static void SkipHours([Autocomplete(typeof(TimeManager), "SkipHoursAutoComplete")] string hours)
    {
        // double.Parse reads the text with the current culture and throws on non-numeric input
        // before the instance check runs.
        double hoursToSkip = double.Parse(hours);

        if (Exists)
        {
            Instance.AddHours(hoursToSkip);
        }
    }

    public static IEnumerable<string> SkipHoursAutoComplete()
    {
        return new string[] { "1", "2", "4", "8", "12", "16", "20", "24" };
    }

    [CommandHandler(Name = "Time_TimeScaleDifficulty")]
    private static void SetTimeScaleDifficulty([Autocomplete(typeof(TimeManager), "DifficultyIndexAutoComplete")] string difficultyIndex)
    {
        // An index at or past the end of the data list logs an error. A valid one stores that
        // entry's identifier, which Update then looks up to get the time scale.
        int index = int.Parse(difficultyIndex);

        if (PlaySettingsManager.Exists)
        {
            if (DataSheet.PlaySettingsModel.data.Count > index)
            {
                PlaySettingsManager.Instance.TimeScaleLevel = DataSheet.PlaySettingsModel.data[index].identifier;
            }
            else
            {
                Debug.LogError("invalid difficulty index " + index);
            }
        }
    }

    public static IEnumerable<string> DifficultyIndexAutoComplete()
    {
        return new string[] { "0", "1", "2" };
    }

    /// <summary>
    /// Any nonzero value takes over timeFactor on the next Update; 0 returns to the difficulty
    /// scale.
    /// </summary>
    [CommandHandler(Name = "Time_CheatTimeScale")]
    private static void CheatTimeScale(int overrideVal)
    {
        cheatSpeed = overrideVal;
    }
}
