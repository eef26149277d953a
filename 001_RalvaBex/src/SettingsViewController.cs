/*
 * Drives the settings screen by building platform-dependent category tabs and showing either the
 * settings table or controller layout images for the selected tab. Each edited cell is forwarded
 * to GameSettingsManager. Update watches the manager's changed flag to add or remove an apply
 * button in the legend. Leaving goes through OnPressBack, which asks whether to apply or discard
 * when changes are pending, then applies previews or reverts them and pops the view. Settings
 * values are fetched through RequestSettings callbacks, so the table fills when the manager
 * answers.
 */
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

public class SettingsViewController : BaseIngameOptionsViewController
{
    #region PUBLIC
    public class SettingsObject
    {
        public string identifier;
        public SettingsViewType viewType;

        public SettingsObject(string identifier, SettingsViewType viewType)
        {
            this.identifier = identifier;
            this.viewType = viewType;
        }
    }
    #endregion

    #region HARDCODED COMPONENTS
    [SerializeField]
    private TabBarMenuHandler tabBarMenuHandler;

    [SerializeField]
    private SettingsTableView tableView;

    [SerializeField]
    private GameObject objectScrollView;
    [SerializeField]
    private GameObject objectControllerSchemes;
    [SerializeField]
    private GameObject objectControllerPS4;
    [SerializeField]
    private GameObject objectControllerXbox;
    #endregion    

    #region PRIVATE
    /// <summary>
    /// Ordered tab list; the tab bar shows identifiers in this order and currentViewingIndex
    /// indexes into it.
    /// </summary>
    private List<SettingsObject> categories = new List<SettingsObject>();

    private int currentViewingIndex;
    private SettingsViewType currentViewingType;

    /// <summary>
    /// Last seen value of the manager's changed flag, used both to update the legend only when it
    /// flips and to decide whether leaving needs a confirmation.
    /// </summary>
    private bool hadAnyChanges;
    #endregion

    #region UNITY METHODS
    private void Awake()
    {
        if (RFSSceneUtil.IsInGame())
        {
            categories = new List<SettingsObject> {
                new SettingsObject("options_button_gameplay", SettingsViewType.Gameplay),
                new SettingsObject("options_button_video", SettingsViewType.Video),
                new SettingsObject("options_button_audio", SettingsViewType.Audio)
               };
        }
        else
        {
            categories = new List<SettingsObject> {
                new SettingsObject("options_button_gameplay", SettingsViewType.Gameplay),
                new SettingsObject("options_button_video", SettingsViewType.Video),
                new SettingsObject("options_button_audio", SettingsViewType.Audio)
               };
        }


        // Consoles get one controls tab labeled for their pad; every other platform gets the
        // Xbox-labeled controls tab plus a Tobii tab.
        if (PlatformUtil.IsXboxOne)
        {
            categories.Add(new SettingsObject("options_button_controls_xbox", SettingsViewType.Controls_Controller));
        }
        else if (PlatformUtil.IsPS4)
        {
            categories.Add(new SettingsObject("options_button_controls_ps4", SettingsViewType.Controls_Controller));
        }
        else
        {
            categories.Add(new SettingsObject("options_button_controls_xbox", SettingsViewType.Controls_Controller));
            categories.Add(new SettingsObject("options_button_tobii", SettingsViewType.Tobii));
        }

        if (PlatformUtil.IsXboxOne || PlatformUtil.IsPS4)
        {
            // GetSettingsObject returns the list's own instance, so Remove matches by reference;
            // consoles end with gameplay, audio and controls.
            categories.Remove(GetSettingsObject("options_button_video"));
        }

        // currentViewingIndex is still zero here, so the tab bar opens on the first category.
        SettingsObject settingsObject = categories[currentViewingIndex];
        tabBarMenuHandler.SetAndReloadTabs(GetCategoryNames(), settingsObject.identifier);
        tabBarMenuHandler.onTabBarSelectionChanged += OnTabBarSelectionChanged;
        tableView.OnCellValueChangeEvent += OnSettingchanged;
    }

    private void OnDestroy()
    {
        tableView.OnCellValueChangeEvent -= OnSettingchanged;
    }

    private void Update()
    {
        if (SingleSceneSingleton<GameSettingsManager>.Exists)
        {
            bool currentlyAnyChanged = SingleSceneSingleton<GameSettingsManager>.Instance.IsAnyChanged;
            // Acting only on a flip keeps the legend from being rebuilt every frame, and removing
            // the entry first stops this method from adding it twice.
            if (hadAnyChanges != currentlyAnyChanged)
            {
                legend.Remove("UIApply");
                hadAnyChanges = currentlyAnyChanged;
                if (currentlyAnyChanged)
                {
                    ButtonLegendSettings buttonLegendSettings = new ButtonLegendSettings(0, RFSInput.ActiontoIconTable["UIApply"], true, true, true, true);
                    legend.Add("UIApply", buttonLegendSettings, OnStartPreviewSettings);
                }
            }
        }
    }
    #endregion

    #region VIEW CONTROLLER
    public override void OnViewEnabled()
    {
        // Each time the view is enabled it returns to the first tab showing gameplay settings.
        currentViewingIndex = 0;
        currentViewingType = SettingsViewType.Gameplay;
        SettingsObject settingsObject = categories[currentViewingIndex];
        tabBarMenuHandler.SetAndReloadTabs(GetCategoryNames(), settingsObject.identifier);

        // Clearing the legend also drops any apply entry; the Back button is re-added here.
        legend.Clear();
        legend.AddStandardButton(StandardButtonType.Back, OnPressBack);

        SingleSceneSingleton<GameSettingsManager>.Instance.RequestSettings((settingValues) =>
        {
            tableView.SetSettingsTo(currentViewingType, settingValues);
        });
    }
    #endregion

    #region PRIVATE

    private void OnTabBarSelectionChanged(string identifier)
    {
        SetSelectedSettingsViewType(GetSettingsObject(identifier));
        // The Xbox-labeled identifier is also the desktop controls tab, so both platforms show the
        // Xbox layout image.
        bool isSpecialController = identifier == "options_button_controls_xbox";
        bool isSpecialPs4Controller = identifier == "options_button_controls_ps4";

        objectScrollView.SetActive(!isSpecialController && !isSpecialPs4Controller);
        objectControllerSchemes.SetActive(isSpecialController || isSpecialPs4Controller);
        objectControllerPS4.SetActive(isSpecialPs4Controller);
        objectControllerXbox.SetActive(isSpecialController);

        // Controller tabs have no table, so settings are reloaded and the scroller reset only for
        // the others.
        if (!isSpecialController && !isSpecialPs4Controller)
        {
            SingleSceneSingleton<GameSettingsManager>.Instance.RequestSettings((settingValues) =>
            {
                tableView.ResetScrollerPosition();
                tableView.SetSettingsTo(currentViewingType, settingValues);
            });
        }
    }

    private List<string> GetCategoryNames()
    {
        List<string> categoryNames = new List<string>();
        for (int i = 0; i < categories.Count; i++)
        {
            categoryNames.Add(categories[i].identifier);
        }
        return categoryNames;
    }

    /// <summary>
    /// Linear search by identifier; returns null when no category matches.
    /// </summary>
    private SettingsObject GetSettingsObject(string identifier)
    {
        SettingsObject settingsObject = null;
        for (int i = 0; i < categories.Count; i++)
        {
            if (categories[i].identifier == identifier)
            {
                settingsObject = categories[i];
                break;
            }
        }
        return settingsObject;
    }

    /// <summary>
    /// Applies straight away and leaves through base.Back, bypassing the override that would route
    /// back into OnPressBack and its confirmation popup.
    /// </summary>
    private void OnStartPreviewSettings()
    {
        SingleSceneSingleton<GameSettingsManager>.Instance.StartPreviewChangedSettings();
        SingleSceneSingleton<GameSettingsManager>.Instance.ApplyPreviewedSettings();
        base.Back();
    }

    public void OnSettingchanged(SettingsCellData data)
    {
        // Edits are ignored while there is no navigation controller or a transition is running.
        if (NavigationController == null || NavigationController.IsInTransition)
        {
            return;
        }

        SingleSceneSingleton<GameSettingsManager>.Instance.SetSettingChanged(data);
    }

    public void SetSelectedSettingsViewType(SettingsObject settingsObject)
    {
        // An identifier not present in categories falls back to the first category.
        int indexSelected = categories.FindIndex((c) => { return c.identifier == settingsObject.identifier; });
        if (indexSelected == -1)
        {
            indexSelected = 0;
        }
        settingsObject = categories[indexSelected];
        currentViewingIndex = indexSelected;
        currentViewingType = settingsObject.viewType;
    }
    #endregion

    #region PUBLIC
    /// <summary>
    /// Routes every back request through the confirmation flow.
    /// </summary>
    public override void Back ()
    {
        OnPressBack();
    }
    #endregion

    #region INGAME OPTIONS VIEW CONTROLLER
    private void OnPressBack()
    {
        if (NavigationController == null || NavigationController.IsInTransition)
        {
            return;
        }

        // Uses the flag Update last recorded rather than asking the manager.
        if (hadAnyChanges)
        {
            // Yes applies the changes and No discards them before the view pops.
            TSPopup.PushDoubleButtonsMessageLocalized(TSPopupPriority.COMMON, "popup_settings_leave_changes_title", "popup_settings_leave_changes_description", "action_uiyes", "action_uino", OnPopupBackApply, OnPopupBackRevert);
        }
        else
        {
            OnPopupBackRevert();
        }
    }

    private void OnPopupBackApply()
    {
        // Previews are started before being applied, the same order the apply button uses.
        if (SingleSceneSingleton<GameSettingsManager>.Instance.IsAnyChanged)
        {
            SingleSceneSingleton<GameSettingsManager>.Instance.StartPreviewChangedSettings();
            SingleSceneSingleton<GameSettingsManager>.Instance.ApplyPreviewedSettings();
        }
        if (NavigationController == null)
        {
            return;
        }
        NavigationController.PopViewController(true);
    }

    private void OnPopupBackRevert()
    {
        // Preview changes are reverted before the changed list is cleared.
        if (SingleSceneSingleton<GameSettingsManager>.Instance.IsAnyChanged)
        {
            SingleSceneSingleton<GameSettingsManager>.Instance.RevertPreviewChangedSettings();
            SingleSceneSingleton<GameSettingsManager>.Instance.ClearChangedSettings();
        }
        NavigationController.PopViewController(true);
    }
    #endregion
}
