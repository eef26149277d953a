/*
 * Routes every popup call through the lazily built Manager property, so any public method, even
 * IsShowingPopup, finds the view handler and creates the manager on first use. The manager and the
 * handler sit in static fields shared by all callers and survive scene switches. The shop
 * categories grid asks IsShowingPopup each frame so that a submit meant for a popup is not also
 * taken as a category choice.
 */
using System;
using FENRIREX;
using UnityEngine;

/// <summary>
/// The game's popups: one TSPopupManager over the popup view handler of the loaded scenes (kept
/// in OverallManagersScene), translating keys through TSLocalization. A new manager is made when
/// that handler is gone.
/// </summary>
public static class TSPopup
{
    /// <summary>
    /// Built only together with viewHandler, in Manager; never assigned anywhere else.
    /// </summary>
    private static TSPopupManager manager;
    private static TSPopupViewHandler viewHandler;

    private static TSPopupManager Manager
    {
        get
        {
            // Unity's overloaded null check also counts a destroyed handler as null, so after its
            // scene unloads the next call searches again and the old manager, with any messages it
            // held, is replaced.
            if (viewHandler == null)
            {
                viewHandler = UnityEngine.Object.FindObjectOfType<TSPopupViewHandler>();
                // The ok and cancel label keys are the manager's defaults, and the lambda is what
                // the manager uses to turn keys into text.
                manager = new TSPopupManager(viewHandler, "common_button_ok", "common_button_cancel", (key) => TSLocalization.GetTranslation(key));
            }
            return manager;
        }
    }

    /// <summary>
    /// Goes through Manager like every method below, so calling it before any popup was pushed
    /// still builds the manager.
    /// </summary>
    public static bool IsShowingPopup()
    {
        return Manager.IsShowingPopup();
    }

    public static void RemoveMessage(TSPopupPriority priority)
    {
        Manager.RemoveMessage(priority);
    }

    public static void PushMessageLocalized(TSPopupPriority priority, string titleKey, string messageKey)
    {
        Manager.PushMessageLocalized(priority, titleKey, messageKey);
    }

    public static void PushOkeButtonMessageLocalized(TSPopupPriority priority, string titleKey, string messageKey, Action okButtonAction = null)
    {
        Manager.PushOkeButtonMessageLocalized(priority, titleKey, messageKey, okButtonAction);
    }

    public static void PushOkAndCancelButtonsMessageLocalized(TSPopupPriority priority, string titleKey, string messageKey, Action okButtonAction, Action cancelButtonAction = null)
    {
        Manager.PushOkAndCancelButtonsMessageLocalized(priority, titleKey, messageKey, okButtonAction, cancelButtonAction);
    }

    public static void PushSingleButtonMessage(TSPopupPriority priority, string title, string message, string buttonText, Action buttonAction)
    {
        Manager.PushSingleButtonMessage(priority, title, message, buttonText, buttonAction);
    }

    public static void PushSingleButtonMessageLocalized(TSPopupPriority priority, string titleKey, string messageKey, string buttonTextKey, Action buttonAction = null)
    {
        Manager.PushSingleButtonMessageLocalized(priority, titleKey, messageKey, buttonTextKey, buttonAction);
    }

    public static void PushDoubleButtonsMessage(TSPopupPriority priority, string title, string message, string firstButtonText, string secondButtonText, Action firstButtonAction, Action secondButtonAction)
    {
        Manager.PushDoubleButtonsMessage(priority, title, message, firstButtonText, secondButtonText, firstButtonAction, secondButtonAction);
    }

    public static void PushDoubleButtonsMessageLocalized(TSPopupPriority priority, string titleKey, string messageKey, string firstButtonTextKey, string secondButtonTextKey, Action firstButtonAction, Action secondButtonAction = null)
    {
        Manager.PushDoubleButtonsMessageLocalized(priority, titleKey, messageKey, firstButtonTextKey, secondButtonTextKey, firstButtonAction, secondButtonAction);
    }

    public static void PushLoadingSpinnerMessageLocalized(TSPopupPriority priority, string titleKey, string messageKey)
    {
        Manager.PushLoadingSpinnerMessageLocalized(priority, titleKey, messageKey);
    }
}
