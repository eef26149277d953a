/*
 * Shows and hides the pause menu's navigation controller with in- and out-effects. Showing
 * activates the object and plays the in-effect; it pushes nothing itself. Hiding backs out one
 * level when more than one view is stacked. With one view or none, it plays the out-effect, waits
 * for transitions and the effect, pops this controller and deactivates the object.
 */
using System;
using System.Collections;
using FENRIREX;
using UnityEngine;

public class PauseMenuNavigationController : TSNavigationController
{
    [SerializeField]
    private TSEffectsGroup inEffect;

    [SerializeField]
    private TSEffectsGroup outEffect;

    public bool IsShowing
    {
        // True whenever the navigation stack holds at least one view.
        get { return this.NavigationStack.Count > 0; }
    }

    /// <summary>
    /// Set when HidePauseMenu starts the hide coroutine; a new coroutine is started only while this
    /// is null.
    /// </summary>
    private Coroutine hideRoutine;
    private Action onHideFinishedCallback;

    public void ShowPauseMenu()
    {
        if (IsShowing)
        {
            return;
        }

        OnShowMenu();
    }

    private void OnShowMenu()
    {
        this.gameObject.SetActive(true);

        if(inEffect != null)
        {
            inEffect.ResetTweensManual();
            inEffect.Play();
        }
    }

    public void HidePauseMenu()
    {
        if (!IsShowing)
        {
            return;
        }

        // An inactive object cannot run the hide coroutine.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if(hideRoutine == null)
        {
            hideRoutine = StartCoroutine(this.HidePauseMenuRoutine());
        }
    }

    private IEnumerator HidePauseMenuRoutine()
    {
        // For example, with two views stacked, only Back() runs and the menu stays open. With one,
        // the whole menu closes.
        if (this.navigationStack.Count <= 1)
        {
            var isHidingMenu = true;
            this.OnHideMenu(() =>
            {
                isHidingMenu = false;
            });

            while (IsInTransition)
            {
                yield return null;
            }

            while (isHidingMenu)
            {
                yield return null;
            }

            // Popped only after the transition and the out-effect have both finished.
            yield return this.PopNavigationController(false);

            this.gameObject.SetActive(false);
        }
        else
        {
            LocalTopViewController.Back();
        }

        hideRoutine = null;
    }

    /// <summary>
    /// With an out-effect, the callback is stored and run when the effect finishes. Without one, it
    /// runs synchronously.
    /// </summary>
    private void OnHideMenu(Action onFinished)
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
            outEffect.onFinished.RemoveListener(OnHideFinished);
        }

        if (this.onHideFinishedCallback != null)
        {
            this.onHideFinishedCallback();
            // Cleared after invoking, so each hide's callback runs at most once.
            this.onHideFinishedCallback = null;
        }
    }
}
