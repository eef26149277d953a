/*
 * Checks that achievements and leaderboard scores written through the PSI platform service reach
 * Steam and the save folder and survive a restart, that a data file which cannot be written is
 * reported as a failed save, and that an unplugged controller raises a popup until it is plugged
 * back in. Restart is the shared step: it keeps the current persistentDataPath, resets the engine
 * and reloads the main menu, so the second start reads what the first one wrote. Most tests begin
 * through Boot.Scene, which gives each one a new temporary save folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FENRIREX;
using Rewired;
using TMPro;
using TSInput;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZENTAVIO;

public class PlatformTests
{
    /// <summary>
    /// Tests wait on this before touching PSI.Instance, because the service and its profile are not
    /// there until the scene initializers have finished.
    /// </summary>
    private static bool Ready()
    {
        return PSI.Instance != null && SceneInitializer.AllCompleted;
    }

    /// <summary>
    /// The next start of the game: a clean engine over the same save folder.
    /// </summary>
    internal static void Restart()
    {
        // The folder is read before Boot.Reset, which points persistentDataPath at a new empty
        // folder; setting the variable back afterwards makes the restarted game find the earlier
        // run's files.
        string folder = Application.persistentDataPath;
        Boot.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        SceneManager.LoadScene("MainMenu");
        // The test fails if the service is not ready within 600 frames.
        Assert.True(Boot.Frames(600, Ready));
    }

    private static string MainPlayer
    {
        // This is read fresh on each use, so after Restart it comes from the new profile.
        get { return PSI.Instance.PlayerProfile.GetMainPlayerIdentifier(); }
    }

    [Fact]
    public void CompletedAchievementIsWrittenAndReadBackOnTheNextStart()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Ready));
        Assert.True(PSI.Instance.Achievements.CompleteBooleanAchievement(MainPlayer, "learn_basics"));
        string file = Path.Combine(Application.persistentDataPath, "gamedata_" + MainPlayer + ".dat");
        // The file is written a few frames after completion, so its existence is polled for up to
        // 10 frames.
        Assert.True(Boot.Frames(10, () => File.Exists(file)));
        bool onSteam;
        Steamworks.SteamUserStats.GetAchievement("learn_basics", out onSteam);
        Assert.True(onSteam);

        Restart();
        PlatformServiceData data = null;
        // The stored data is read back asynchronously, and the callback fills data.
        PSI.Instance.PlatformService.GetPlatformServiceDataProvider().GetDataAsync(MainPlayer, d => data = d);
        Assert.True(Boot.Frames(2, () => data != null));
        // Assert.Single also proves that no other achievement was stored.
        Assert.Equal("learn_basics", Assert.Single(data.completedAchievements).achievementIdentifier);
        bool completed;
        Assert.True(PSI.Instance.Achievements.TryGetAchievementCompleted(MainPlayer, "learn_basics", out completed));
        Assert.True(completed);
    }

    [Fact]
    public void HundredthJobCompletesTheJobsAchievement()
    {
        // The job board's watering job, done.
        FaultTests.JobLevel();
        // The console sets the completed-jobs count to 99, so finishing the next job brings it to
        // 100.
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("AchievementSetJobsCompletedTo99"));
        FaultTests.Board();
        FaultTests.Work();
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("FieldSetWaterHigh 3"));
        // Raising field 3's water finishes the watering job, and the wait ends once the job is no
        // longer active.
        Assert.True(Boot.Frames(10, () => !JobsManager.Instance.IsCurrentJobActive));

        bool completed;
        Assert.True(PSI.Instance.Achievements.TryGetAchievementCompleted(MainPlayer, "complete_jobs_1", out completed));
        Assert.True(completed);
        Steamworks.SteamUserStats.GetAchievement("complete_jobs_1", out completed);
        Assert.True(completed);
        string file = Path.Combine(Application.persistentDataPath, "gamedata_" + MainPlayer + ".dat");
        Assert.True(Boot.Frames(10, () => File.Exists(file)));
        // The file is decrypted and parsed, which shows that the achievement was saved to disk and
        // not only held in memory.
        string json = System.Text.Encoding.UTF8.GetString(FilePlatformServiceDataProvider.Decrypt(File.ReadAllBytes(file), "YOUR_DATA_KEY"));
        Assert.Contains(JsonUtility.FromJson<PlatformServiceData>(json).completedAchievements, a => a.achievementIdentifier == "complete_jobs_1");
    }

    [Fact]
    public void AchievementProgressIsReportedForTheRegisteredPlayer()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Ready));
        BaseAchievementsProvider achievements = PSI.Instance.Achievements;
        achievements.CompleteBooleanAchievement(MainPlayer, "own_fields_1");
        // A completed boolean achievement reports a progress of 1, and one that has not been
        // touched reports 0.
        Assert.Equal(1f, achievements.GetCalculatedProgress(achievements.Achievements.Find(a => a.identifier == "own_fields_1"), MainPlayer));
        Assert.Equal(0f, achievements.GetCalculatedProgress(achievements.Achievements.Find(a => a.identifier == "own_money_2"), MainPlayer));
    }

    [Fact]
    public void SubmittedScoreComesBackFromSteam()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Ready));
        PSI.Instance.Leaderboards.SubmitScore(MainPlayer, "farm_money", 42);
        Boot.Frames(2);
        // The result starts as LeaderboardNotFound, so Success can only come from the callback.
        LeaderboardScoreResult result = LeaderboardScoreResult.LeaderboardNotFound;
        List<Leaderboard.Entry> scores = null;
        BaseLeaderboardsProvider.ScoresResult got = (id, filter, r, s) => { result = r; scores = s; };
        PSI.Instance.Leaderboards.TryGetScores(MainPlayer, "farm_money", new BaseLeaderboardFilter(LeaderboardFilterType.Global, 0, 1), got);
        Assert.True(Boot.Frames(10, () => scores != null));
        Assert.Equal(LeaderboardScoreResult.Success, result);
        Assert.Equal(42, Assert.Single(scores).score);

        // On the next start, asked before Steam has found the leaderboard again.
        Restart();
        // Scores is cleared so that the wait below sees only the second callback.
        scores = null;
        PSI.Instance.Leaderboards.TryGetScores(MainPlayer, "farm_money", new BaseLeaderboardFilter(LeaderboardFilterType.Global, 0, 1), got);
        Assert.True(Boot.Frames(10, () => scores != null));
        Assert.Equal(42, Assert.Single(scores).score);
    }

    [Fact]
    public void FailedDataFileWriteIsReported()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Ready));
        // A directory in place of player 7's data file makes the write fail.
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "gamedata_7.dat"));
        BasePlatformServiceDataProvider files = PSI.Instance.PlatformService.GetPlatformServiceDataProvider();
        files.GetDataAsync("7", d => { });
        bool? saved = null;
        files.SaveDataAsync("7", ok => saved = ok);
        Assert.True(Boot.Frames(2, () => saved.HasValue));
        Assert.False(saved.Value);
        // The failure is logged with its exception, which the check after each test would take for a fault.
        Assert.Contains("UnauthorizedAccessException", Boot.Log().ToString());
        Boot.Log(true);
    }

    [Fact]
    public void UnpluggedControllerRaisesItsPopupUntilPluggedBackIn()
    {
        // The joystick is connected before the scene loads, so the primary player starts on a
        // controller.
        ReInput.RaiseControllerConnected(ControllerType.Joystick, 3);
        try
        {
            Assert.True(Boot.Scene("MainMenu", 600, Ready));
            Assert.True(TSInputManager.Instance.IsPrimaryUsingController());

            ReInput.RaiseControllerDisconnected(ControllerType.Joystick, 3);
            Assert.True(TSPopup.IsShowingPopup());
            Assert.False(TSInputManager.Instance.IsPrimaryUsingController());
            ReInput.RaiseControllerConnected(ControllerType.Joystick, 3);
            Assert.False(TSPopup.IsShowingPopup());
            Assert.True(TSInputManager.Instance.IsPrimaryUsingController());
        }
        finally
        {
            // The joystick is disconnected even when an assertion fails, so it does not stay
            // connected into later tests.
            ReInput.RaiseControllerDisconnected(ControllerType.Joystick, 3);
        }
    }
}
