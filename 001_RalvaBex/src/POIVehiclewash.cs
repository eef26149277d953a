/*
 * Vehicle wash point: acting on it asks for confirmation, and confirming sets the dirtiness of the
 * player's vehicle and of each connected attachment to zero.
 */
using UnityEngine;

public class POIVehiclewash : PointOfInterest
{
    public override void PerformActionHandler()
    {
        base.PerformActionHandler();
        ShowVehiclewashConfirmation();
    }

    private void ShowVehiclewashConfirmation()
    {
        string title = TSLocalization.GetTranslation("equipment_wash_comfirm_title", false, true);
        string text = TSLocalization.GetTranslation("equipment_wash_comfirm_message", false, true);
        string okText = TSLocalization.GetTranslation("common_button_ok", false, true);
        string cancelText = TSLocalization.GetTranslation("common_button_cancel", false, true);
        TSPopup.PushDoubleButtonsMessage(TSPopupPriority.Immediate, title, text, okText, cancelText, WashVehicle, null);
    }

    private void WashVehicle()
    {
        // Runs from the popup callback, so the player group and vehicle are read when OK is
        // pressed, not when the popup opened, and both must be present at that moment.
        PlayerGroup.vehicle.PlayerVehicleData.dirtinessPercentage = 0;
        // The attachment list is fetched again on each pass of the loop.
        for (int i = 0; i < PlayerGroup.vehicle.GetConnectedAttachments().Count; i++)
        {
            PlayerGroup.vehicle.GetConnectedAttachments()[i].playerAttachmentData.dirtinessPercentage = 0;
        }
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
