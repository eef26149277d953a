using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests
{
    private static bool Started()
    {
        return SceneGroupLoader.ActiveLoader == null && Object.FindObjectOfType<SceneInitializer>() != null && SceneInitializer.AllCompleted;
    }

    [Fact]
    public void MainMenuBootsWithTheManagersScene()
    {
        Boot.Reset();
        System.IO.StringWriter log = Boot.Log();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Assert.True(Boot.Frames(600, Started));
        foreach (string line in new[] { "ZENTAVIOManager::Done", "ZENTAVIOManager started", "SaveFileInformationManager started", "TSLocalization started" })
        {
            Assert.Contains(line, log.ToString());
        }
        Assert.True(TSSceneManager.Exists && SaveFileInformationManager.Exists && GameSettingsManager.Exists && TSLocalization.Exists && TSInput.TSInputManager.Exists && MenuGUIManager.Exists);
        Assert.Same(RFSSceneUtil.Instance.MainMenu, RFSSceneUtil.Current);
        Assert.False(RFSSceneUtil.IsInGame());
        Assert.Null(Object.FindObjectOfType<OverallManagersSceneCreator>());
    }

    [Fact]
    public void GameSceneBootsDirectly()
    {
        Assert.True(Boot.Scene("GameScene", 600, Started));
        Assert.True(RFSSceneUtil.IsInGame());
        Assert.False(TSSceneManager.DidLoadFromOtherScene);
    }

    [Fact]
    public void SwitchToGameAndBackRaisesTheEventsInOrder()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Started));
        List<string> events = new List<string>();
        System.Action<SceneGroupTemplate> started = t => events.Add("started " + t.ActiveScene);
        System.Action<SceneGroupTemplate> completed = t => events.Add("completed " + t.ActiveScene);
        System.Action clear = () => events.Add("clear");
        System.Action<SceneGroupTemplate, System.Action> loadSave = (t, callback) => { events.Add("load-save " + t.ActiveScene); callback(); };
        TSSceneManager.OnSwitchStarted += started;
        TSSceneManager.OnSwitchCompleted += completed;
        SceneGroupLoader.ClearLoadedCacheDataEvent += clear;
        SceneGroupLoader.SwitchRaiseLoadSaveEvent += loadSave;
        try
        {
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
            Assert.NotNull(SceneGroupLoader.ActiveLoader);
            Assert.True(Boot.Frames(600, () => events.Count == 4));
            Assert.True(RFSSceneUtil.IsInGame());
            Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(TSSceneManager.DidLoadFromOtherScene);
            TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, null);
            Assert.True(Boot.Frames(600, () => events.Count == 8));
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
    }

    [Fact]
    public void SwitchWaitsForEveryStartUpWait()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Started));
        SceneInitializer initializer = new GameObject("Test").AddComponent<SceneInitializer>();
        Object.DontDestroyOnLoad(initializer.gameObject);
        initializer.WaitForCompletion("Test");
        bool completed = false;
        System.Action<SceneGroupTemplate> onCompleted = t => completed = true;
        TSSceneManager.OnSwitchCompleted += onCompleted;
        TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
        Assert.False(Boot.Frames(120, () => completed));
        Assert.True(RFSSceneUtil.IsInGame());
        initializer.Complete("Test");
        Assert.True(Boot.Frames(2, () => completed));
        TSSceneManager.OnSwitchCompleted -= onCompleted;
        Assert.Null(SceneGroupLoader.ActiveLoader);
    }

    [Fact]
    public void SwitchStartedWhileOneWaitsReplacesIt()
    {
        Assert.True(Boot.Scene("MainMenu", 600, Started));
        List<string> events = new List<string>();
        System.Action<SceneGroupTemplate> completed = t => events.Add("completed " + t.ActiveScene);
        System.Action<SceneGroupTemplate, System.Action> loadSave = (t, callback) =>
        {
            events.Add("load-save " + t.ActiveScene);
            if (t == RFSSceneUtil.Instance.Game)
            {
                TSSceneManager.SwitchToTemplate(RFSSceneUtil.Instance.MainMenu, RFSSceneUtil.Instance.MainMenu);
            }
            else
            {
                callback();
            }
        };
        TSSceneManager.OnSwitchCompleted += completed;
        SceneGroupLoader.SwitchRaiseLoadSaveEvent += loadSave;
        TSSceneManager.SwitchToTemplate(RFSSceneUtil.Current, RFSSceneUtil.Instance.Game);
        Boot.Frames(120);
        TSSceneManager.OnSwitchCompleted -= completed;
        SceneGroupLoader.SwitchRaiseLoadSaveEvent -= loadSave;
        Assert.Equal(new[] { "load-save GameScene", "load-save MainMenu", "completed MainMenu" }, events);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("GameScene").isLoaded);
        Assert.Null(SceneGroupLoader.ActiveLoader);
    }
}
