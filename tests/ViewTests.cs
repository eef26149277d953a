using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FENRIREX;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Views pushed and popped on navigation controllers, and popups by priority.
/// </summary>
public class ViewTests
{
    /// <summary>
    /// A plain view of the game's view class, inactive until shown.
    /// </summary>
    private static TSViewController View(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<TSViewController>();
    }

    /// <summary>
    /// A navigation controller with a root view controller that pushes next first.
    /// </summary>
    private static T Navigation<T>(string name, TSViewController next, out RootViewController root) where T : TSNavigationController
    {
        root = new GameObject(name + " root").AddComponent<RootViewController>();
        SceneBuilders.Set(root, "defaultNextViewController", next);
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T navigation = go.AddComponent<T>();
        SceneBuilders.Set<TSNavigationController>(navigation, "rootViewController", root);
        return navigation;
    }

    private static void Transition()
    {
        Boot.Frames(30);
    }

    [Fact]
    public void PushAndPopShowAndHideTheViews()
    {
        Boot.Reset();
        TSViewController hud = View("Hud"), board = View("Board");
        TSNavigationController navigation = Navigation<TSNavigationController>("Nav", hud, out RootViewController root);
        navigation.gameObject.SetActive(true);

        root.PushNextViewController();
        Assert.True(navigation.IsInTransition);
        Transition();
        Assert.True(hud.gameObject.activeSelf);

        // Both show during the transition; the one below is hidden once it is over.
        navigation.PushViewController(board, true);
        Assert.True(board.gameObject.activeSelf && hud.gameObject.activeSelf && navigation.IsInTransition);
        Transition();
        Assert.False(navigation.IsInTransition);
        Assert.False(hud.gameObject.activeSelf);
        Assert.Equal(2, navigation.NavigationStackCount);
        Assert.Same(board, navigation.TopViewController);

        board.Back();
        Transition();
        Assert.False(board.gameObject.activeSelf);
        Assert.True(hud.gameObject.activeSelf);
        Assert.Same(hud, navigation.TopViewController);

        // Emptying the stack shows the root, which pushes its next view again when told to.
        root.pushAutomaticallyOnDidAppear = true;
        root.SetViewControllerToPush(board);
        navigation.PopToRootViewController(true);
        Transition();
        Transition();
        Assert.False(hud.gameObject.activeSelf);
        Assert.True(board.gameObject.activeSelf);
        Assert.Same(board, navigation.TopViewController);
    }

    /// <summary>
    /// An effects group of one tween, which lasts a second.
    /// </summary>
    private static TSEffectsGroup Effect()
    {
        GameObject go = new GameObject("Effect");
        UITweener tweener = go.AddComponent<UITweener>();
        tweener.enabled = false;
        TSTweenFab fab = go.AddComponent<TSTweenFab>();
        fab.tweeners = new List<TSTweenFab.TweenObject> { new TSTweenFab.TweenObject(tweener) };
        TSEffectsGroup effect = go.AddComponent<TSEffectsGroup>();
        effect.definition = ScriptableObject.CreateInstance<TSEffectsGroupDefinition>();
        effect.definition.tweens.Add(new TSPlayableTweenObjectDefinition { tweenFab = fab, playDirection = AnimationOrTween.Direction.Forward });
        return effect;
    }
    [Fact]
    public void PauseMenuStacksAboveTheGameAndPopsItselfAfterItsOutEffect()
    {
        Assert.True(Boot.Scene("GameScene", 600, Level.Started));
        PauseMenuNavigationController pause = InGameGUIManager.Instance.GetIngamePauseMenuNavigationController();
        TSEffectsGroup outEffect = Effect();
        SceneBuilders.Set(pause, "outEffect", outEffect);
        TSNavigationController game = InGameGUIManager.Instance.GetHUDViewController().NavigationController;

        Boot.Press("UIMenu");
        Assert.True(pause.IsShowing);
        Assert.True(game.IsInTransition);
        Transition();
        Assert.Equal(2, game.NavigationStackCount);
        TSViewController pauseView = Assert.IsType<PauseMenuViewController>(game.TopViewController);

        // The menu stays until its one-second out effect has played.
        Boot.Press("UIMenu");
        Boot.Frames(50);
        Assert.True(outEffect.IsPlaying);
        Assert.True(pause.IsShowing);
        Boot.Frames(20);
        Assert.False(outEffect.IsPlaying);
        Assert.False(pauseView.gameObject.activeSelf);
        Assert.False(pause.IsShowing);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal(1, game.NavigationStackCount);
        Assert.IsType<HUDViewController>(game.TopViewController);
    }

    /// <summary>
    /// The main menu's credits play when shown. Their legend's back button shows as an icon while a
    /// controller is in use and as a key once it is unplugged; its action pops the credits, but not
    /// while they are still coming in.
    /// </summary>
    [Fact]
    public void CreditsPlayWhenShownAndTheirLegendsBackPopsThemOnceTheTransitionIsOver()
    {
        Rewired.ReInput.RaiseControllerConnected(Rewired.ControllerType.Joystick, 3);
        try
        {
            Assert.True(Boot.Scene("MainMenu", 600, () => SceneInitializer.AllCompleted));
            MainMenuViewController main = Object.FindObjectOfType<MainMenuViewController>();
            TSNavigationController navigation = main.NavigationController;
            Assert.True(Boot.Until(() => navigation.TopViewController == main && !navigation.IsInTransition));
            CreditsViewController credits = (CreditsViewController)typeof(MainMenuViewController).GetField("creditsViewController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
            TSEffectsGroup flow = Effect();
            SceneBuilders.Set(credits, "creditsFlow", flow);

            main.transform.Find("Credits").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(flow.IsPlaying);
            Transform button = credits.GetComponentInChildren<LegendButton>().transform;
            Assert.True(button.Find("objectController").gameObject.activeSelf);
            Assert.False(button.Find("objectButton").gameObject.activeSelf);
            Boot.Press("UIBack");
            Transition();
            Assert.Same(credits, navigation.TopViewController);

            Rewired.ReInput.RaiseControllerDisconnected(Rewired.ControllerType.Joystick, 3);
            Boot.Frames(2);
            Assert.False(button.Find("objectController").gameObject.activeSelf);
            Assert.True(button.Find("objectButton").gameObject.activeSelf);
            // Shown as a key, the back button is clicked.
            button.GetComponent<LegendButton>().OnPressButton();
            Transition();
            Assert.Same(main, navigation.TopViewController);
            Assert.False(credits.gameObject.activeSelf);
        }
        finally
        {
            Rewired.ReInput.RaiseControllerDisconnected(Rewired.ControllerType.Joystick, 3);
        }
    }

    /// <summary>
    /// The game scene's in-game options: the options key opens them above the HUD on the map tab,
    /// the next-tab key pops to the root and pushes the shop's tab, and the options key hides them.
    /// </summary>
    [Fact]
    public void OptionsTabsSwitchTheirViewsAndHidingPopsTheOptions()
    {
        Level.Game();
        TSNavigationController game = Object.FindObjectOfType<HUDViewController>().NavigationController;
        IngameOptionsNavigationController options = InGameGUIManager.Instance.GetIngameOptionsNavigationController();

        Boot.Press("UIOptions");
        Assert.True(Boot.Frames(60, () => game.TopViewController is MapViewController && !game.IsInTransition));
        Assert.Equal(2, game.NavigationStackCount);
        TSViewController map = game.TopViewController;
        Boot.Press("UINextTab");
        Assert.True(Boot.Frames(60, () => game.TopViewController is ShopCategoriesViewController && !game.IsInTransition));
        Assert.False(map.gameObject.activeSelf);
        Assert.True(game.TopViewController.gameObject.activeSelf);
        Assert.Equal("menu_button_shop", options.identifierOfLastTab);

        Boot.Press("UIOptions");
        Transition();
        Assert.False(options.IsShowing);
        Assert.False(options.gameObject.activeSelf);
        Assert.Equal(1, game.NavigationStackCount);
        Assert.IsType<HUDViewController>(game.TopViewController);
    }

    /// <summary>
    /// Runs frames until the in-game options show a T on top, its transition over, and returns it.
    /// </summary>
    internal static T Top<T>() where T : TSViewController
    {
        IngameOptionsNavigationController options = InGameGUIManager.Instance.GetIngameOptionsNavigationController();
        Assert.True(Boot.Frames(120, () => options.TopViewController is T && !options.IsInTransition));
        return (T)options.TopViewController;
    }

    /// <summary>
    /// Once no view blocks the game, the options key opens the game scene's in-game options and the
    /// tab bar shows the tab's view.
    /// </summary>
    internal static T OptionsTab<T>(string tab) where T : TSViewController
    {
        Assert.True(Boot.Frames(120, () => !InGameGUIManager.Instance.HasBlockingUI()));
        Boot.Press("UIOptions");
        InGameGUIManager.Instance.GetIngameOptionsNavigationController().GetComponentInChildren<TabBarMenuHandler>().Select(tab);
        return Top<T>();
    }

    /// <summary>
    /// A shop of the category (level content) that the player walks into and uses: the options
    /// show its categories.
    /// </summary>
    internal static ShopCategoriesViewController Shop(string category)
    {
        GameObject shopObject = new GameObject(category + " shop");
        shopObject.SetActive(false);
        POIShop shop = SceneBuilders.Set(shopObject.AddComponent<POIShop>(), "shopCategory", category);
        shop.interactableObject = shopObject.AddComponent<InteractableObject>();
        shopObject.SetActive(true);
        Boot.Frames(2);
        Boot.Interact(shop.interactableObject);
        return Top<ShopCategoriesViewController>();
    }

    /// <summary>
    /// The pause menu's help table lists the data sheet's first help category on its first open; given three rows, holding the stick down moves the selection a row
    /// at a time, with a short pause between rows, and stops at the last row; a clicked row is selected.
    /// </summary>
    [Fact]
    public void TableSelectionFollowsTheStickWithACooldown()
    {
        HelpTableViewHandler table = SettingsTests.Pause<HelpViewController>("Help").GetComponentInChildren<HelpTableViewHandler>();
        Assert.Equal(TSLocalization.GetTranslation(DataSheet.HelpCategoryInformationModel.data.Find(h => h.identifier == "HELP_Fields").titleKey),
            table.GetComponentInChildren<HelpTableViewCell>().transform.Find("textTitle").GetComponent<TextMeshProUGUI>().text);
        List<DataHelpCategoryInformation> rows = new List<DataHelpCategoryInformation>();
        foreach (string title in new[] { "help_a", "help_b", "help_c" })
        {
            DataHelpCategoryInformation row = ScriptableObject.CreateInstance<DataHelpCategoryInformation>();
            row.categoryKey = "help_category";
            row.titleKey = title;
            SceneBuilders.Set(row, "descriptionKey", "help_text");
            rows.Add(row);
        }
        table.SetHelpCategoryInfo(rows);
        table.SetCategory("help_category");
        Boot.Frames(30);
        Assert.Equal(0, table.SelectedCell);

        Rewired.ReInput.players.GetPlayer(0).SetAxis("UIVertical", -1f);
        Boot.Frames(1);
        Assert.Equal(1, table.SelectedCell);
        Boot.Frames(10);
        Assert.Equal(1, table.SelectedCell);
        Boot.Frames(60);
        Assert.Equal(2, table.SelectedCell);
        Assert.Equal(1, table.PreviousCell);

        Rewired.ReInput.players.GetPlayer(0).SetAxis("UIVertical", 0f);
        table.OnSelectCellEvent(0);
        Assert.Equal(0, table.SelectedCell);
    }

    /// <summary>
    /// The livestock tab's grid: one cell per pen kind of the data sheet, and the highlighted pen is
    /// sent to its listeners, as the livestock view's stats follow it.
    /// </summary>
    [Fact]
    public void LivestockGridSendsTheHighlightedPen()
    {
        Level.Game();
        LivestockViewHandler grid = OptionsTab<LivestockViewController>("menu_button_livestock").GetComponentInChildren<LivestockViewHandler>();
        List<string> sent = new List<string>();
        grid.OnSendMessage += (message, args) => sent.Add(message + " " + args);

        grid.SelectCell(1, true);
        Assert.Equal(DataSheet.PenModel.data.Count, grid.GetComponentsInChildren<LivestockViewCell>(false).Length);
        Assert.Equal("Pen_Cows", grid.GetSelectedCell().data.identifier);
        Assert.Equal(new[] { "Category Selected Pen_Cows" }, sent);

        grid.SetDataSet(DataSheet.PenModel.data.GetRange(0, 1));
        Boot.Frames(1);
        Assert.Equal(0, grid.SelectedCell);
        Assert.Single(grid.GetComponentsInChildren<LivestockViewCell>(false));
    }

    /// <summary>
    /// The popup view of the scenes, which shows once the scenes have started.
    /// </summary>
    private static TSPopupViewHandler Popups()
    {
        Assert.True(Boot.Scene("MainMenu", 300, () => SceneInitializer.AllCompleted));
        return Object.FindObjectOfType<TSPopupViewHandler>();
    }

    [Fact]
    public void HigherPopupShowsFirstAndItsButtonRunsItsAction()
    {
        TSPopupViewHandler handler = Popups();
        List<string> pressed = new List<string>();

        TSPopup.PushSingleButtonMessage(TSPopupPriority.Low, "low", "", "ok", () => pressed.Add("low"));
        TSPopup.PushDoubleButtonsMessage(TSPopupPriority.HIGH, "high", "", "yes", "no", () => pressed.Add("high yes"), () => pressed.Add("high no"));
        Transition();
        Assert.True(TSPopup.IsShowingPopup());
        Assert.Equal("high", Boot.PopupTitle());

        handler.ButtonPressed(1);
        Assert.Equal(new[] { "high no" }, pressed);
        Assert.Equal("low", Boot.PopupTitle());

        handler.ButtonPressed(0);
        Transition();
        Assert.Equal(new[] { "high no", "low" }, pressed);
        Assert.False(TSPopup.IsShowingPopup());
        Assert.Null(Object.FindObjectOfType<TSPopupStandardView>());
    }

    [Fact]
    public void NamesOfOneLevelReplaceEachOther()
    {
        TSPopupViewHandler handler = Popups();

        TSPopup.PushSingleButtonMessage(TSPopupPriority.Normal, "normal", "", "ok", null);
        TSPopup.PushSingleButtonMessage(TSPopupPriority.COMMON, "common", "", "ok", null);
        Assert.Equal("common", Boot.PopupTitle());

        handler.ButtonPressed(0);
        Transition();
        Assert.False(TSPopup.IsShowingPopup());
    }
}
