/*
 * Sleeping point: acting on it asks for confirmation, then puts the player's stamina into sleep.
 * At start, a coroutine waits for the player group to load and exist, then records this transform
 * as the stamina reset point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POIStamina : PointOfInterest
{
    protected override void Start()
    {
        base.Start();
        StartCoroutine(SetPlayerResetPoint());
    }

    private IEnumerator SetPlayerResetPoint()
    {
        yield return PlayerGroupManager.WaitForLoaded();
        // Polls once per frame until a player group exists, because PlayerStamina below is read
        // through it.
        while(PlayerGroup == null)
        {
            yield return null;
        }
        PlayerStamina.punishmentSleepResetPoint = this.transform;
    }

    public override void PerformActionHandler()
    {
        base.PerformActionHandler();

        ShowSleepConfirmation();
    }

    private void ShowSleepConfirmation()
    {
        string title = TSLocalization.GetTranslation("stamina_confirm_sleep_title", false, true);
        string text = string.Format(TSLocalization.GetTranslation("stamina_confirm_sleep_message", false, true), PlayerStamina.fullRecoverSleepTime);
        string okText = TSLocalization.GetTranslation("common_button_ok", false, true);
        string cancelText = TSLocalization.GetTranslation("common_button_cancel", false, true);
        // Confirming calls LetPlayerSleep. Cancelling passes no callback, so nothing happens.
        TSPopup.PushDoubleButtonsMessage(TSPopupPriority.Immediate, title, text, okText, cancelText, LetPlayerSleep, null);
    }

    private void LetPlayerSleep()
    {
        PlayerStamina.SetSleeping(true, false);
    }

    private TimeManager TimeManager
    {
        get { return SingleSceneSingleton<TimeManager>.Instance; }
    }

    private PlayerGroup PlayerGroup
    {
        get { return PlayerGroupManager.PlayerGroup; }
    }

    private PlayerStamina PlayerStamina
    {
        get { return PlayerGroup.playerStamina; }
    }
}
