// Stand-in for the settings and help views of the menu and game scenes (main menu Options, pause menu Settings and Help).
using EnhancedUI.EnhancedScroller;
using FENRIREX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilders
{
    /// <summary>
    /// The main menu's Options (the settings view, shown through its MenuOptionsEnabler) and Achievements buttons.
    /// </summary>
    private static void Options(MainMenuViewController main)
    {
        MenuOptionsEnabler options = Set(Child<MenuOptionsEnabler>(main), "optionsViewController", Settings());
        Set(main, "menuOptionsEnabler", Set(options, "otherObjectsToEnable", new GameObject[0]));
        Button(main, "Options", main.OnPressOptions);
        GameObject achievements = Button(main, "Achievements", main.OnPressAchievements);
        Set(main, "textButtonAchievements", new[] { Child<TextMeshProUGUI>(achievements.transform, "Text") });
    }

    /// <summary>
    /// The pause menu's Settings and Help buttons and the views they push.
    /// </summary>
    private static void SettingsAndHelp(PauseMenuViewController pause)
    {
        Set(pause, "settingsViewController", Settings());
        HelpViewController help = View<HelpViewController>();
        Set(help, "legend", Legend(help));
        Set(help, "tabBarMenuHandler", Tabs(help));
        HelpTableViewCell cell = Widgets(Prefab<HelpTableViewCell>());
        HelpTableViewHandler table = Table(Child<HelpTableViewHandler>(help, "Table"), Set(cell, "effectSelectDeselect", Child<TSEffectsGroup>(cell, "Effect")));
        Set(Set(table, "textPrefab", Prefab<TextMeshProUGUI>("Paragraph").gameObject), "componentParent", Child<Transform>(table, "Text"));
        Set(pause, "helpViewController", Set(help, "tableView", Set(table, "textTitle", Child<TextMeshProUGUI>(table, "Title"))));
        Button(pause, "Settings", pause.OnPressSettings);
        Button(pause, "Help", pause.OnPressHelp);
    }

    /// <summary>
    /// The settings view: its tabs, and a table whose cells show an option row's name and its
    /// picker or slider (the other kinds of row only hide their parts).
    /// </summary>
    private static SettingsViewController Settings()
    {
        SettingsViewController settings = Widgets(View<SettingsViewController>());
        Set(settings, "legend", Legend(settings));
        Set(settings, "tabBarMenuHandler", Tabs(settings));
        SettingsTableCell cell = Widgets(Prefab<SettingsTableCell>());
        Set(cell, "effectSettingsSelection", Child<TSEffectsGroup>(cell, "Effect"));
        Set(cell, "contentLeft", new SettingsContentLeft { objectCategory = Part(cell, "Category"), objectOption = Part(cell, "Option"), textOption = Child<TextMeshProUGUI>(cell, "Name") });
        SettingsOptionPicker picker = Widgets(Child<SettingsOptionPicker>(cell, "Picker"));
        Set(cell, "optionsPicker", picker);
        ProgressbarView progress = new ProgressbarView { objectContainer = Part(cell, "Progress") };
        Transform bar = progress.objectContainer.transform;
        Set(Set(progress, "slider", Child<Slider>(bar, "Slider")), "textCurrentValue", Child<TextMeshProUGUI>(bar, "Value"));
        Set(Set(progress, "buttonLeft", Child<Button>(bar, "Left")), "buttonRight", Child<Button>(bar, "Right"));
        SettingsContentRight right = Set(new SettingsContentRight(), "progressBarView", progress);
        Set(right, "optionPickerView", new OptionsPickerView { objectContainer = picker.gameObject, optionsPicker = picker });
        Set(right, "buttonsView", new ButtonsView { objectContainer = Part(cell, "Buttons") });
        Set(right, "helpOptionView", new HelpOptionView { objectContainer = Part(cell, "Help") });
        Set(cell, "contentRight", Set(right, "urlOptionView", new UrlOptionView { objectContainer = Part(cell, "Url") }));
        return Set(settings, "tableView", Table(Child<SettingsTableView>(settings.transform.Find("objectScrollView"), "Table"), cell));
    }

    private static GameObject Part(Component cell, string name)
    {
        return Child<Transform>(cell, name).gameObject;
    }

    private static T Table<T>(T table, SelectableTableViewCell cell) where T : SelectableTableViewHandler
    {
        return Set(Set(table, "scroller", Child<EnhancedScroller>(table, "Scroller")), "cellPrefab", cell);
    }

    private static TabBarMenuHandler Tabs(Component view)
    {
        return Set(Widgets(Child<TabBarMenuHandler>(view, "Tabs")), "tabPrefab", Widgets(Prefab<TabBarButton>()));
    }
}
