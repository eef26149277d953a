/*
 * Shows and hides an in-game menu of tabs and shops that runs on a navigation controller.
 * ShowIngameOptions builds the tab bar's list according to shopType and picks the view to open. It
 * hands that view to the RootViewController, which pushes it once it appears, then subscribes to
 * tab changes and plays the in-effect. A tab change resets the target view's selection, may pop
 * back to the root, and queues the new view. HideIngameOptions unsubscribes and starts a coroutine
 * that plays the out-effect, unwinds the stack and deactivates the object.
 */
using LinqExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using FENRIREX;
using UnityEngine;

public class IngameOptionsNavigationController : TSNavigationController
{
    [SerializeField]
    private List<TabView> viewControllers = new List<TabView>();

    [SerializeField]
    private TSEffectsGroup inEffect;

    [SerializeField]
    private TSEffectsGroup outEffect;

    [SerializeField]
    private TabBarMenuHandler tabBar;

    [SerializeField]
    private TextMeshProUGUI textPlayerCurrency;

    public bool IsShowing
    {
        // The menu counts as showing whenever anything is on this controller's navigation stack.
        get { return this.NavigationStack.Count > 0; }
    }

    /// <summary>
    /// Stored by OnHideIngameOptions and invoked once, then cleared, by OnHideFinished when the
    /// out-effect ends.
    /// </summary>
    private Action onHideFinishedCallback;

    /// <summary>
    /// ShowIngameOptions assigns the identifier it was given before falling back to the first tab,
    /// so this can hold an identifier that matches no tab.
    /// </summary>
    public string identifierOfLastTab { get; private set; }
    /// <summary>
    /// Last formatted money string, kept so UpdateCurrency rewrites the label only when the
    /// displayed value changes.
    /// </summary>
    private string cachedCurrency;

    /// <summary>
    /// Non-null while the hide coroutine runs, which stops HideIngameOptions from starting a second
    /// one; the coroutine clears it when it ends.
    /// </summary>
    private Coroutine hideRoutine;

    public bool shouldSaveOnHide = false;

    /// <summary>
    /// Removes the tab handler in case the object is destroyed while the menu is showing and the
    /// handler is still subscribed.
    /// </summary>
    private void OnDestroy()
    {
        if (tabBar != null)
        {
            this.tabBar.onTabBarSelectionChanged -= OnTabBarSelectionChanged;
        }
    }

    public override void Update()
    {
        base.Update();

        // The currency label is refreshed only while the menu is showing.
        if (!IsShowing)
        {
            return;
        }

        UpdateCurrency();
    }

    private void UpdateCurrency()
    {
        if (SingleSceneSingleton<PlayerEconomyManager>.Exists)
        {
            int playerMoney = SingleSceneSingleton<PlayerEconomyManager>.Instance.data.GetMoneyAmount();
            var valueString = UnitsUtil.CurrencyToString(playerMoney);
            // The formatted strings are compared rather than the raw amounts, so SetText runs only
            // when the visible text would differ.
            if (this.cachedCurrency == valueString)
            {
                return;
            }

            this.cachedCurrency = valueString;

            GUIUtil.SetText(textPlayerCurrency, UnitsUtil.CurrencyToString(playerMoney));
        }
    }

    /// <summary>
    /// Has three modes: with no shopType every tab is listed and the requested tab is selected;
    /// with "Equipment", only the shop tab (labelled with the translated shopNameKey) and the
    /// vehicles tab are listed; with any other shopType, a single shop tab is listed. Calls made
    /// while the menu is already showing are ignored.
    /// </summary>
    public void ShowIngameOptions(string selectedTabIdentifier, string shopType = null, string shopNameKey = "")
    {
        if (this.IsShowing)
        {
            return;
        }

        this.identifierOfLastTab = selectedTabIdentifier;

        // An empty or unknown identifier falls back to the first tab. For example, "foo" with no
        // matching tab becomes viewControllers[0].tabIdentifier. With no tabs at all, the
        // identifier is left unchanged and no view is selected.
        if (string.IsNullOrEmpty(selectedTabIdentifier) || !viewControllers.AnySafe((i) => i.tabIdentifier == identifierOfLastTab))
        {
            if (viewControllers.Count > 0)
            {
                selectedTabIdentifier = viewControllers[0].tabIdentifier;
            }
        }

        TabView selectedView = null;
        if (string.IsNullOrEmpty(shopType))
        {
            List<string> list = new List<string>(this.viewControllers.Count);
            for (int i = 0; i < this.viewControllers.Count; i++)
            {
                if (this.viewControllers[i].tabIdentifier == selectedTabIdentifier)
                {
                    selectedView = this.viewControllers[i];
                }

                // In the normal mode, every shop tab gets its category filter set back to
                // "Equipment".
                if (this.viewControllers[i].viewController is ShopCategoriesViewController)
                {
                    (this.viewControllers[i].viewController as ShopCategoriesViewController).filterShopCategory = "Equipment";
                }

                list.Add(this.viewControllers[i].tabIdentifier);
            }

            this.tabBar.SetAndReloadTabs(list, selectedTabIdentifier);
        }
        else if (shopType == "Equipment")
        {
            var list = new List<string>();

            for (int i = 0; i < this.viewControllers.Count; i++)
            {
                // The shop tab's view controller must be a ShopCategoriesViewController, or the
                // as-cast below yields null. Its tab entry is the translated shop name, while the
                // vehicles tab keeps its identifier.
                if (this.viewControllers[i].tabIdentifier == "menu_button_shop")
                {
                    selectedView = this.viewControllers[i];
                    (selectedView.viewController as ShopCategoriesViewController).filterShopCategory = shopType;
                    list.Add(TSLocalization.GetTranslation(shopNameKey));
                }

                if (this.viewControllers[i].tabIdentifier == "menu_button_vehicles")
                {
                    list.Add(this.viewControllers[i].tabIdentifier);
                }
            }

            // The selection passed here is the shopType itself, not a tab identifier.
            this.tabBar.SetAndReloadTabs(list, shopType);
        }
        else
        {
            // The list starts with only the translated shop name. The loop stops at the first shop
            // tab.
            var list = new List<string>(new string[] { TSLocalization.GetTranslation(shopNameKey) });

            for (int i = 0; i < this.viewControllers.Count; i++)
            {
                if (this.viewControllers[i].tabIdentifier == "menu_button_shop")
                {
                    selectedView = this.viewControllers[i];
                    (selectedView.viewController as ShopCategoriesViewController).filterShopCategory = shopType;
                    break;
                }
            }

            this.tabBar.SetAndReloadTabs(list, shopType);
        }

        // If no view was found, nothing is queued, but the menu still opens.
        if (selectedView != null)
        {
            var navController = this.rootViewController as RootViewController;
            // The view is queued so the root pushes it automatically when it appears, rather than
            // being pushed here.
            navController.SetViewControllerToPush(selectedView.viewController);
            navController.pushAutomaticallyOnDidAppear = true;
        }

        // Subscribed on each show. HideIngameOptions and OnDestroy remove it, and the early return
        // on IsShowing keeps it from being added twice while the menu is open.
        this.tabBar.onTabBarSelectionChanged += OnTabBarSelectionChanged;

        OnShowIngameOptions();
    }

    /// <summary>
    /// Maps the reported identifier to a tab's view. Any identifier with no matching tab falls back
    /// to the shop tab's view; in the shop modes, the tab list holds a translated name rather than
    /// a tab identifier.
    /// </summary>
    private void OnTabBarSelectionChanged(string identifier)
    {
        this.identifierOfLastTab = identifier;

        TSViewController toViewController = null;

        for (int i = 0; i < this.viewControllers.Count; i++)
        {
            if (this.viewControllers[i].tabIdentifier == identifier)
            {
                toViewController = this.viewControllers[i].viewController;
                break;
            }
        }

        if (toViewController == null)
        {
            for (int i = 0; i < this.viewControllers.Count; i++)
            {
                if (this.viewControllers[i].tabIdentifier == "menu_button_shop")
                {
                    toViewController = this.viewControllers[i].viewController;
                    break;
                }
            }
        }

        // Resetting the selection makes the target view start fresh each time its tab is chosen.
        if (toViewController is ShopCategoriesViewController)
        {
            (toViewController as ShopCategoriesViewController).ResetSelection();
        }
        else if (toViewController is VehicleOverviewViewController)
        {
            (toViewController as VehicleOverviewViewController).ResetSelection();
        }

        var mGUIManager = this.rootViewController as RootViewController;
        // Pops to the root only when no transition is running (or the next view is already active)
        // and the root's nested stack is at most 3 deep or shows the upgrade view. For example, at
        // depth 4 with another view on top, the new view is only queued.
        if ((!this.IsInTransition || this.rootViewController.nextViewController.gameObject.activeSelf) && (mGUIManager.NavigationController.NavigationStackCount <= 3
            || mGUIManager.NavigationController.TopViewController is ShopItemUpgradeViewController))
        {
            this.PopToRootViewController();
        }

        mGUIManager.SetViewControllerToPush(toViewController);
    }

    private void OnShowIngameOptions()
    {
        // The object is activated before the in-effect is reset and played.
        this.gameObject.SetActive(true);

        if (inEffect != null)
        {
            inEffect.ResetTweensManual();
            inEffect.Play();
        }
    }

    public void HideIngameOptions()
    {
        if (!IsShowing)
        {
            return;
        }

        // An inactive object cannot start a coroutine, so the hide is skipped.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        // Unsubscribing first means tab changes made during the out animation are ignored.
        tabBar.onTabBarSelectionChanged -= OnTabBarSelectionChanged;

        if(hideRoutine == null)
        {
            hideRoutine = StartCoroutine(this.HideIngameOptionsRoutine());
        }
    }

    private IEnumerator HideIngameOptionsRoutine()
    {
        // Captured by the callback and cleared when the out-effect finishes, or at once when there
        // is no out-effect.
        var isHidingIngameOptions = true;
        this.OnHideIngameOptions(() =>
        {
            isHidingIngameOptions = false;
        });

        RootViewController rootVC = this.rootViewController as RootViewController;
        // Stops the root from pushing a queued view again while the stack is being unwound.
        rootVC.pushAutomaticallyOnDidAppear = false;

        // Order matters: pop to the root, wait for transitions and the out-effect, then pop this
        // controller and deactivate.
        yield return PopToRootViewController(false);

        while (IsInTransition)
        {
            yield return null;
        }

        while (isHidingIngameOptions)
        {
            yield return null;
        }

        yield return PopNavigationController(false);

        this.gameObject.SetActive(false);

        hideRoutine = null;
    }

    /// <summary>
    /// With an out-effect, the listener and callback are registered before Play so the finish is
    /// caught. Without one, the callback runs synchronously.
    /// </summary>
    private void OnHideIngameOptions(Action onFinished)
    {
        if (outEffect != null)
        {
            outEffect.onFinished.AddListener(OnHideFinished);

            if (onFinished != null)
            {
                this.onHideFinishedCallback = onFinished;
            }

            outEffect.Play();
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }

    private void OnHideFinished()
    {
        if (outEffect != null)
        {
            // Removing the listener keeps later plays of the effect from calling this again.
            outEffect.onFinished.RemoveListener(OnHideFinished);
        }

        if (this.onHideFinishedCallback != null)
        {
            this.onHideFinishedCallback();
            this.onHideFinishedCallback = null;
        }
    }

    [Serializable]
    private class TabView
    {
        public string tabIdentifier;
        public TSViewController viewController;
    }
}
