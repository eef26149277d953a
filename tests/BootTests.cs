using System.Collections.Generic;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The scenes boot through the player's builders; scene switches between the groups.
/// </summary>
public class BootTests
{
    /// <summary>
    /// A boot counts as done only when no switch is running, a SceneInitializer is in the scene and
    /// every start-up wait has completed.
    /// </summary>
    private static bool Started()
    {
        return SceneGroupLoader.ActiveLoader == null && Object.FindObjectOfType<SceneInitializer>() != null && SceneInitializer.AllCompleted;
    }

    private static System.IO.StringWriter Boot(string scene)
    {
        global::Boot.Reset();
        // The log is taken before the scene loads, so it holds the "started" lines written during
        // the boot.
        System.IO.StringWriter log = global::Boot.Log();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        // The boot must finish within 600 frames, or the test fails here rather than asserting on
        // half-started managers.
        Assert.True(global::Boot.Frames(600, Started));
        return log;
    }

    private static void AssertStarted(System.IO.StringWriter log, params string[] ids)
    {
        foreach (string id in ids)
        {
            Assert.Contains(id + " started", log.ToString());
        }
    }

    /// <summary>
    /// The empty save slot 0 that a new game writes before switching to the game.
    /// </summary>
    private static void EmptySlot()
    {
        System.IO.StringWriter log = global::Boot.Log();
        CommandHandlers.Execute("CreateEmptySaveSlotFile");
        // The file is written on a worker thread, so this waits in wall time.
        Assert.True(global::Boot.Until(() => log.ToString().Contains("Save slot data file has been created.")));
    }

    [Fact]
    public void MainMenuBootsWithTheManagersScene()
    {
        System.IO.StringWriter log = Boot("MainMenu");
        Assert.Contains("ZENTAVIOManager::Done", log.ToString());
        AssertStarted(log, "ZENTAVIOManager", "SaveFileInformationManager", "SaveGameDataManager", "PlaySettingsManager", "SettingManager", "TSLocalization");
        Assert.True(TSSceneManager.Exists && QualityManager.Exists && AudioVolumeManager.Exists && TobiiSettingManager.Exists && GameSettingsManager.Exists
            && TSInput.TSInputManager.Exists && MenuGUIManager.Exists);
        Assert.Same(RFSSceneUtil.Instance.MainMenu, RFSSceneUtil.Current);
        Assert.False(RFSSceneUtil.IsInGame());
        // The creator is no longer in the scene once the menu has booted.
        Assert.Null(Object.FindObjectOfType<OverallManagersSceneCreator>());
    }

    [Fact]
    public void GameSceneBootsDirectly()
    {
        System.IO.StringWriter log = Boot("GameScene");
        AssertStarted(log, "TimeManager", "PlayerEconomyManager", "EconomyManager", "JobsManager", "FarmWorkersManager", "FarmOwnersManager", "WeatherManager",
            "MoveableObjectManager", "FarmlandManager", "FarmGroupsManager", "EquipmentManager", "PlayerGroupManager", "ZENTAVIOAchievementsManager");
        Assert.True(InGameGUIManager.Exists && GameWorldManager.Exists && NotificationsManager.Exists && EquipmentSpawnPointManager.Exists && MapManager.Exists);
        Assert.True(RFSSceneUtil.IsInGame());
        // GameScene loaded on its own, not through a switch, so it does not count as loaded from
        // another scene.
        Assert.False(TSSceneManager.DidLoadFromOtherScene);
    }

    [Fact]
    public void SwitchToGameAndBackRaisesTheEventsInOrder()
    {
        Boot("MainMenu");
        // Slot 0 must exist, or the game's loader never calls back and the switch turns back to
        // the menu.
        EmptySlot();
        List<string> events = new List<string>();
        System.Action<SceneGroupTemplate> started = t => events.Add("started " + t.ActiveScene);
        System.Action<SceneGroupTemplate> completed = t => events.Add("completed " + t.ActiveScene);
        System.Action clear = () => events.Add("clear");
        // The handler calls back at once; without the call the switch would wait on it.
        System.Action<SceneGroupTemplate, System.Action> loadSave = (t, callback) => { events.Add("load-save " + t.ActiveScene); callback(); };
        TSSceneManager.OnSwitchStarted += started;
        TSSceneManager.OnSwitchCompleted += completed;
        SceneGroupLoader.ClearLoadedCacheDataEvent += clear;
        SceneGroupLoader.SwitchRaiseLoadSaveEvent += loadSave;
        try
        {
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
            // The loader is set as soon as SwitchToTemplate returns, before any frame has run.
            Assert.NotNull(SceneGroupLoader.ActiveLoader);
            // Four events make one whole switch: started, clear, load-save, completed.
            Assert.True(global::Boot.Until(() => events.Count == 4));
            Assert.True(RFSSceneUtil.IsInGame());
            // A new GameObject goes into the active scene, so its scene's name shows which scene
            // is active.
            Assert.Equal("GameScene", new UnityEngine.GameObject("Probe").scene.name);
            Assert.True(TSSceneManager.DidLoadFromOtherScene);
            Assert.True(SceneInitializer.AllCompleted);
            // A null target switches back to the menu, as the asserts after the loop show.
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, null);
            Assert.True(global::Boot.Frames(600, () => events.Count == 8));
        }
        finally
        {
            TSSceneManager.OnSwitchStarted -= started;
            TSSceneManager.OnSwitchCompleted -= completed;
            SceneGroupLoader.ClearLoadedCacheDataEvent -= clear;
            SceneGroupLoader.SwitchRaiseLoadSaveEvent -= loadSave;
        }
        Assert.Equal(new[] { "started GameScene", "clear", "load-save GameScene", "completed GameScene",
            "started MainMenu", "clear", "load-save MainMenu", "completed MainMenu" }, events);
        Assert.Same(RFSSceneUtil.Instance.MainMenu, RFSSceneUtil.Current);
        // The in-game GUI manager goes away with the game scene.
        Assert.False(InGameGUIManager.Exists);
    }

    [Fact]
    public void SwitchWaitsForEveryStartUpWait()
    {
        Boot("MainMenu");
        EmptySlot();
        // A start-up wait of the managers' scene, which stays loaded.
        SceneInitializer initializer = UnityEngine.SceneManagement.SceneManager.GetSceneByName("OverallManagersScene").GetRootGameObjects()[0].GetComponent<SceneInitializer>();
        initializer.WaitForCompletion("Test");
        bool completed = false;
        System.Action<SceneGroupTemplate> onCompleted = t => completed = true;
        TSSceneManager.OnSwitchCompleted += onCompleted;
        try
        {
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
            // The game is reached, but the pending "Test" wait keeps AllCompleted false.
            Assert.True(global::Boot.Until(() => RFSSceneUtil.IsInGame() && SceneInitializer.AllCompleted == false));
            // Frames returns false when the condition never holds, so 120 frames pass with no
            // completion.
            Assert.False(global::Boot.Frames(120, () => completed));
            initializer.Complete("Test");
            // Once the wait completes, the switch finishes within 2 frames.
            Assert.True(global::Boot.Frames(2, () => completed));
        }
        finally
        {
            TSSceneManager.OnSwitchCompleted -= onCompleted;
        }
        // The loader is cleared once the switch completes.
        Assert.Null(SceneGroupLoader.ActiveLoader);
    }

    /// <summary>
    /// The slot fails to load, so the world's loader never calls back and starts a switch to the menu
    /// instead, which replaces the waiting one.
    /// </summary>
    [Fact]
    public void SwitchToTheGameWithoutASlotReturnsToTheMenu()
    {
        Boot("MainMenu");
        List<string> events = new List<string>();
        System.Action<SceneGroupTemplate> started = t => events.Add("started " + t.ActiveScene);
        System.Action<SceneGroupTemplate> completed = t => events.Add("completed " + t.ActiveScene);
        TSSceneManager.OnSwitchStarted += started;
        TSSceneManager.OnSwitchCompleted += completed;
        try
        {
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
            // Three events, because the switch to the game never completes.
            Assert.True(global::Boot.Until(() => events.Count == 3));
        }
        finally
        {
            TSSceneManager.OnSwitchStarted -= started;
            TSSceneManager.OnSwitchCompleted -= completed;
        }
        Assert.Equal(new[] { "started GameScene", "started MainMenu", "completed MainMenu" }, events);
        // The game scene is unloaded again by the switch to the menu.
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("GameScene").isLoaded);
        Assert.Null(SceneGroupLoader.ActiveLoader);
    }
}
