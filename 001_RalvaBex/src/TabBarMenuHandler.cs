/*
 * Builds a row of tab buttons from identifiers, tracks the selected identifier and announces
 * changes through onTabBarSelectionChanged, which each tab listens to. While no popup is open, the
 * primary player's previous and next tab buttons step through the tabs in order. Start and end
 * icons bracket the row; they are hidden on console platforms and refreshed when the platform type
 * changes.
 */
using System.Collections.Generic;
using Rewired;
using FENRIREX;
using TSInput;
using UnityEngine;

public class TabBarMenuHandler : MonoBehaviour
{
    public delegate void OnTabBarSelectionEvent(string identifier);

    [SerializeField]
    private TabBarButton tabPrefab;
    [SerializeField]
    private Transform tabContainer;
    [SerializeField]
    private GameObject startTabIcon;
    [SerializeField]
    private GameObject endTabIcon;

    public event OnTabBarSelectionEvent onTabBarSelectionChanged;

    private string currentSelectedIdentifier;

    private List<TabBarButton> tabInstances = new List<TabBarButton>();
    
    private void Awake()
    {
        // Keeps the icons' visibility in step with platform changes; the handler is removed in
        // OnDestroy.
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += UpdateShowType;

        UpdateShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
    }

    private void OnDestroy()
    {
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= UpdateShowType;
    }

    public void Select(string identifier)
    {
        SelectInternal(identifier, true);
    }

    private void SelectInternal(string identifier, bool raiseSelectEvent)
    {
        // Selecting the current identifier again raises nothing.
        if(currentSelectedIdentifier == identifier)
        {
            return;
        }

        currentSelectedIdentifier = identifier;

        if(onTabBarSelectionChanged != null)
        {
            onTabBarSelectionChanged(identifier);
        }
    }

    public void SetAndReloadTabs(List<string> tabIdentifiers, string selectedTabIdentifier)
    {
        for(var i = 0; i < tabInstances.Count; ++i)
        {
            // Unity destroys the old tabs at the end of the frame; clearing the list now means
            // navigation sees only the new tabs.
            Destroy(tabInstances[i].gameObject);
        }
        tabInstances.Clear();

        for(var i = 0; i < tabIdentifiers.Count; ++i)
        {
            var isSelected = tabIdentifiers[i] == selectedTabIdentifier;
            var tab = Instantiate(tabPrefab, tabContainer);
            tab.Initialize(this, tabIdentifiers[i], isSelected);
            tabInstances.Add(tab);
        }

        // Runs after instantiation because new tabs are added as last children; this moves the
        // icons back to first and last place.
        UpdateShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
        SelectInternal(selectedTabIdentifier, false);
    }

    private void UpdateShowType(FENRIREXIconPlatformTypes platform)
    {
        var isShow = platform != FENRIREXIconPlatformTypes.PLATFORM_TYPE_CONSOLE;
        UpdateTabIcons(isShow);
    }

    private void UpdateTabIcons(bool show)
    {
        if(startTabIcon != null)
        {
            startTabIcon.transform.SetAsFirstSibling();
            GUIUtil.SetActive(startTabIcon, show);
        }
        
        if(endTabIcon != null)
        {
            endTabIcon.transform.SetAsLastSibling();
            GUIUtil.SetActive(endTabIcon, show);
        }
    }

    private void Update()
    {
        if(PlayerInput == null)
        {
            return;
        }

        if(TSPopup.IsShowingPopup())
        {
            return;
        }

        if(PlayerInput.GetButtonDown("UIPreviousTab"))
        {
            SelectPreviousTab();
        }

        if(PlayerInput.GetButtonDown("UINextTab"))
        {
            SelectNextTab();
        }
    }

    private void SelectPreviousTab()
    {
        // There is no wrap-around: from the first tab the index is -1 and nothing happens, and the
        // same holds for next on the last tab. Example: with three tabs and the second selected,
        // previous selects index 0.
        var index = GetCurrentSelectedTabIndex() - 1;
        if(index < 0 || index >= tabInstances.Count)
            return;

        if(tabInstances.Count == 1)
            return;

        Select(tabInstances[index].Identifier);
    }

    private void SelectNextTab()
    {
        var index = GetCurrentSelectedTabIndex() + 1;
        if(index < 0 || index >= tabInstances.Count)
            return;

        if(tabInstances.Count == 1)
            return;

        Select(tabInstances[index].Identifier);
    }

    private int GetCurrentSelectedTabIndex()
    {
        for(var i = 0; i < tabInstances.Count; ++i)
        {
            if(tabInstances[i].Identifier == currentSelectedIdentifier)
            {
                return i;
            }
        }

        // An unknown selection counts as the first tab, so next selects index 1 and previous does
        // nothing.
        return 0;
    }

    /// <summary>
    /// Looked up through the input singleton on each access.
    /// </summary>
    private Player PlayerInput { get { return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer(); } }
}
