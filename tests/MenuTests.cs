using System.IO;
using FENRIREX;
using Opencoding.CommandHandlerSystem;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// New games, saves, slots, pause and quit through the menu, popup and pause views of the player's builders: their
/// buttons are pressed through their click listeners, twice at once where the view wants a double press.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Runs frames until a view of type T is on top and its transition is over.
    /// </summary>
    private static T Shown<T>() where T : TSViewController
    {
        Assert.True(Boot.Until(() =>
        {
            T view = Object.FindObjectOfType<T>();
            return view != null && view.NavigationController.TopViewController == view && !view.NavigationController.IsInTransition;
        }));
        return Object.FindObjectOfType<T>();
    }

    private static void Press(Component view, string button, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            view.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }
    }

    private static void Press(Component view, int number, int times)
    {
        Press(view, view.name + " " + number, times);
    }
    private static bool GameStarted()
    {
        return SceneGroupLoader.ActiveLoader == null && InGameGUIManager.Exists && InGameGUIManager.Instance.IsInitialized;
    }

    /// <summary>
    /// Play, the empty slot 0, normal difficulty and the mode, until the game scene has started.
    /// </summary>
    private static StringWriter NewGame(GamePlayModes mode)
    {
        Assert.True(Boot.Scene("MainMenu", 600, () => SceneInitializer.AllCompleted));
        StringWriter log = Boot.Log();
        Press(Shown<MainMenuViewController>(), "Play");
        Press(Shown<SelectGameSlotViewController>(), 0, 2);
        Press(Shown<SelectDifficultyViewController>(), (int)DifficultyTypes.Normal, 2);
        Level.Register();
        Press(Shown<SelectGameModeViewController>(), (int)mode, 2);
        Assert.True(Boot.Until(GameStarted));
        return log;
    }

    [Fact]
    public void NewCareerGameFromTheMenuStartsTheCareerJob()
    {
        NewGame(GamePlayModes.CareerMode);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save0.farm")));
        Assert.Equal(GamePlayModes.CareerMode, PlaySettingsManager.Instance.CurrentPlayMode);
        Assert.Equal(DifficultyTypes.Normal, PlaySettingsManager.Instance.CurrentDifficulty);
        Shown<CareerJobPopupViewController>();
        Assert.Equal("Owner_1", FarmGroupsManager.Instance.GetFarmGroup("Farm_1").OwnerId);
        Assert.True(JobsManager.Instance.IsCareerJobActive);
    }

    /// <summary>
    /// Yes starts the tutorial job (its steps run on in EquipmentJobTests.TutorialRunsItsFirstSteps), No skips it.
    /// </summary>
    [Theory]
    [InlineData(0, "STARTING FREE MODE TUTORIAL")]
    [InlineData(1, "SKIPPING FREE MODE TUTORIAL")]
    public void NewFreeGameOffersTheTutorial(int button, string logged)
    {
        StringWriter log = NewGame(GamePlayModes.FreeMode);
        Assert.True(Boot.Frames(60, TSPopup.IsShowingPopup));
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(button);
        Assert.Contains(logged, log.ToString());
        Assert.Equal(button == 0, JobsManager.Instance.IsCurrentJobTutorial());
        Assert.False(JobsManager.Instance.IsCareerJobActive);
    }

    /// <summary>
    /// A slot made by the console shows as a career slot, the others as new games; an empty one goes on
    /// to the difficulty view.
    /// </summary>
    [Fact]
    public void SlotScreenListsTheSlotsOnAppear()
    {
        Assert.True(Boot.Scene("MainMenu", 600, () => SceneInitializer.AllCompleted));
        CommandHandlers.Execute("CreateEmptySaveSlotFile");
        Assert.True(Boot.Until(() => !SaveFileInformationManager.Instance.GetSlotInfoData(0).isEmpty));
        Press(Shown<MainMenuViewController>(), "Play");
        SelectGameSlotViewController slots = Shown<SelectGameSlotViewController>();
        string[] texts = new string[3];
        for (int i = 0; i < 3; i++)
        {
            texts[i] = slots.transform.Find(slots.name + " " + i).GetComponentInChildren<TextMeshProUGUI>().text;
        }
        string empty = TSLocalization.GetTranslation("common_newgame");
        Assert.Equal(new[] { TSLocalization.GetTranslation("gamemode_button_career"), empty, empty }, texts);
        Press(slots, 1, 2);
        Shown<SelectDifficultyViewController>();
    }

    /// <summary>
    /// From the menu, the game quit to the menu (which saves it) goes on from its slot with its money.
    /// </summary>
    [Fact]
    public void SavedGameIsContinuedFromItsSlot()
    {
        Assert.True(Boot.Scene("GameScene", 3000, GameStarted));
        Shown<HUDViewController>();
        Assert.True(CommandHandlers.Execute("AddMoney 12345"));
        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        Boot.Press("UIMenu");
        Press(Shown<PauseMenuViewController>(), "MainMenu");
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(0);
        Press(Shown<MainMenuViewController>(), "Play");
        Press(Shown<SelectGameSlotViewController>(), 0, 2);
        Assert.True(Boot.Until(GameStarted));
        Assert.Equal(money, PlayerEconomyManager.Instance.data.GetMoneyAmount());
    }

    /// <summary>
    /// In the slot view, a filled slot's delete legend asks first, and OK deletes the slot.
    /// </summary>
    [Fact]
    public void DeleteLegendDeletesAFilledSlotAfterItsQuestion()
    {
        Assert.True(Boot.Scene("MainMenu", 600, () => SceneInitializer.AllCompleted));
        CommandHandlers.Execute("CreateEmptySaveSlotFile");
        Assert.True(Boot.Until(() => !SaveFileInformationManager.Instance.GetSlotInfoData(0).isEmpty));
        Press(Shown<MainMenuViewController>(), "Play");
        SelectGameSlotViewController slots = Shown<SelectGameSlotViewController>();
        Press(slots, 0, 1);
        Boot.Press("UIDelete");
        Assert.True(TSPopup.IsShowingPopup());
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(0);
        Assert.True(Boot.Until(() => SaveFileInformationManager.Instance.GetSlotInfoData(0).isEmpty));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save0.farm")));
        Assert.Equal(TSLocalization.GetTranslation("common_newgame"), slots.transform.Find(slots.name + " 0").GetComponentInChildren<TextMeshProUGUI>().text);
    }

    /// <summary>
    /// The menu action pauses and resumes; the pause menu saves, and quits to the menu after a save;
    /// the main menu quits the program.
    /// </summary>
    [Fact]
    public void PauseMenuPausesSavesAndQuitsToTheMenuWhichQuits()
    {
        Assert.True(Boot.Scene("GameScene", 3000, GameStarted));
        Shown<HUDViewController>();
        Boot.Press("UIMenu");
        PauseMenuViewController pause = Shown<PauseMenuViewController>();
        Assert.Equal(0f, Time.timeScale);
        Boot.Press("UIMenu");
        Assert.True(Boot.Frames(60, () => Object.FindObjectOfType<PauseMenuViewController>() == null));
        Assert.Equal(1f, Time.timeScale);

        Boot.Press("UIMenu");
        pause = Shown<PauseMenuViewController>();
        Press(pause, "Save");
        Assert.True(Boot.Until(() => File.Exists(Path.Combine(Application.persistentDataPath, "save0.farm")) && !SaveGameDataManager.Instance.IsSaving));
        Press(pause, "MainMenu");
        Assert.True(TSPopup.IsShowingPopup());
        Object.FindObjectOfType<TSPopupViewHandler>().ButtonPressed(0);
        MainMenuViewController main = Shown<MainMenuViewController>();
        Assert.False(InGameGUIManager.Exists);
        Assert.Equal(1f, Time.timeScale);
        Press(main, "Quit");
        Assert.True(EngineHost.QuitRequested);
    }
}
