using System.Collections.Generic;
using System.IO;
using FENRIREX;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 32 and 34: views pushed and popped on navigation controllers, and popups by priority.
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
        Boot.Reset();
        TSNavigationController game = Navigation<TSNavigationController>("Game", View("Hud"), out RootViewController gameRoot);
        TSViewController pauseView = View("Pause");
        PauseMenuNavigationController pause = Navigation<PauseMenuNavigationController>("Pause", pauseView, out _);
        TSEffectsGroup outEffect = Effect();
        SceneBuilders.Set(pause, "outEffect", outEffect);
        game.gameObject.SetActive(true);
        gameRoot.PushNextViewController();
        Transition();

        pause.ShowPauseMenu();
        game.PushNavigationController(pause);
        Assert.True(pause.IsShowing);
        Assert.True(game.IsInTransition);
        Transition();
        Assert.Equal(2, game.NavigationStackCount);
        Assert.Equal("Pause", game.TopViewController.name);

        // The menu stays until its one-second out effect has played.
        pause.HidePauseMenu();
        Boot.Frames(50);
        Assert.True(outEffect.IsPlaying);
        Assert.True(pause.IsShowing);
        Boot.Frames(20);
        Assert.False(outEffect.IsPlaying);
        Assert.False(pauseView.gameObject.activeSelf);
        Assert.False(pause.IsShowing);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal(1, game.NavigationStackCount);
        Assert.Equal("Hud", game.TopViewController.name);
    }

    [Fact]
    public void CreditsPlayWhenShownAndBackPopsThemOnceTheTransitionIsOver()
    {
        Boot.Reset();
        new GameObject("FENRIREX").AddComponent<FENRIREXSettingsImplementation>();
        TSNavigationController navigation = Navigation<TSNavigationController>("Menu", View("Main"), out RootViewController root);
        navigation.gameObject.SetActive(true);
        root.PushNextViewController();
        Transition();
        GameObject creditsObject = new GameObject("Credits");
        creditsObject.SetActive(false);
        CreditsViewController credits = creditsObject.AddComponent<CreditsViewController>();
        TSEffectsGroup flow = Effect();
        SceneBuilders.Set(credits, "creditsFlow", flow);
        SceneBuilders.Set(credits, "legend", new GameObject("Legend").AddComponent<LegendButtonController>());

        navigation.PushViewController(credits, true);
        Assert.True(flow.IsPlaying);
        credits.OnPressBack();
        Transition();
        Assert.Same(credits, navigation.TopViewController);

        credits.OnPressBack();
        Transition();
        Assert.Equal("Main", navigation.TopViewController.name);
        Assert.False(creditsObject.activeSelf);
    }

    /// <summary>
    /// The game scene's in-game options: the options key opens them above the HUD on the map tab,
    /// the next-tab key pops to the root and pushes the shop's tab, and the options key hides them.
    /// </summary>
    [Fact]
    public void OptionsTabsSwitchTheirViewsAndHidingPopsTheOptions()
    {
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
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
        Assert.DoesNotContain("Exception", log.ToString());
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
    /// The options key opens the game scene's in-game options and the tab bar shows the tab's view.
    /// </summary>
    internal static T OptionsTab<T>(string tab) where T : TSViewController
    {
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
    /// The help table: holding the stick down moves the selection a row at a time, with a short
    /// pause between rows, and stops at the last row; a clicked row is selected.
    /// </summary>
    [Fact]
    public void TableSelectionFollowsTheStickWithACooldown()
    {
        Assert.True(Boot.Scene("MainMenu", 300, () => SceneInitializer.AllCompleted));
        HelpTableViewCell cell = SceneBuilders.Prefab<HelpTableViewCell>();
        SceneBuilders.Set(cell, "oddBackground", new GameObject("Odd"));
        SceneBuilders.Set(cell, "evenBackground", new GameObject("Even"));
        SceneBuilders.Set<SelectableTableViewCell>(cell, "effectSelectDeselect", Effect());
        GameObject tableObject = new GameObject("Table");
        tableObject.SetActive(false);
        HelpTableViewHandler table = tableObject.AddComponent<HelpTableViewHandler>();
        SceneBuilders.Set<SelectableTableViewHandler>(table, "scroller", tableObject.AddComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>());
        SceneBuilders.Set<SelectableTableViewHandler>(table, "cellPrefab", cell);
        SceneBuilders.Set(table, "textPrefab", SceneBuilders.Prefab<TextMeshProUGUI>().gameObject);
        SceneBuilders.Set(table, "componentParent", new GameObject("Help text").transform);
        tableObject.SetActive(true);
        Boot.Frames(1);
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
        Boot.Reset();
        StringWriter log = Boot.Log();
        VehicleTests.GameScene();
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
        Assert.DoesNotContain("Exception", log.ToString());
    }

    /// <summary>
    /// The popup view of the scenes: a handler driving a standard view with a title text.
    /// </summary>
    private static TSStandardPopupViewHandler PopupView(out TextMeshProUGUI title)
    {
        GameObject viewObject = new GameObject("Popup view");
        viewObject.SetActive(false);
        TSPopupStandardView view = viewObject.AddComponent<TSPopupStandardView>();
        title = viewObject.AddComponent<TextMeshProUGUI>();
        SceneBuilders.Set(view, "titleTXT", title);
        TSStandardPopupViewHandler handler = new GameObject("Popups").AddComponent<TSStandardPopupViewHandler>();
        SceneBuilders.Set(handler, "view", view);
        return handler;
    }

    [Fact]
    public void HigherPopupShowsFirstAndItsButtonRunsItsAction()
    {
        Boot.Reset();
        TSStandardPopupViewHandler handler = PopupView(out TextMeshProUGUI title);
        List<string> pressed = new List<string>();

        TSPopup.PushSingleButtonMessage(TSPopupPriority.Low, "low", "", "ok", () => pressed.Add("low"));
        TSPopup.PushDoubleButtonsMessage(TSPopupPriority.HIGH, "high", "", "yes", "no", () => pressed.Add("high yes"), () => pressed.Add("high no"));
        Transition();
        Assert.True(TSPopup.IsShowingPopup());
        Assert.True(title.gameObject.activeSelf);
        Assert.Equal("high", title.text);

        handler.ButtonPressed(1);
        Assert.Equal(new[] { "high no" }, pressed);
        Assert.Equal("low", title.text);

        handler.ButtonPressed(0);
        Transition();
        Assert.Equal(new[] { "high no", "low" }, pressed);
        Assert.False(TSPopup.IsShowingPopup());
        Assert.False(title.gameObject.activeSelf);
    }

    [Fact]
    public void NamesOfOneLevelReplaceEachOther()
    {
        Boot.Reset();
        TSStandardPopupViewHandler handler = PopupView(out TextMeshProUGUI title);

        TSPopup.PushSingleButtonMessage(TSPopupPriority.Normal, "normal", "", "ok", null);
        TSPopup.PushSingleButtonMessage(TSPopupPriority.COMMON, "common", "", "ok", null);
        Assert.Equal("common", title.text);

        handler.ButtonPressed(0);
        Transition();
        Assert.False(TSPopup.IsShowingPopup());
    }
}
