/*
 * Warns the player when their vehicle has no connected attachment that can work with this zone.
 * Entering shows the alert once, tracked by a flag, and leaving hides it only if it was shown.
 */
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class POIVehicleCheck : PointOfInterest
{
    [SerializeField]
    private string warningKey = "poi_warning_noattachment";
    [SerializeField]
    private InteractableZone zone;
    private bool isShowingNoInteractionAlert = false;

    public override void ShowUIElementHandler()
    {
        base.ShowUIElementHandler();
        List<VehicleAttachment> attachments;
        TryGetAttachments(out attachments);
        // A null list, left when the player group manager, the group or the vehicle is missing,
        // counts the same as having no usable attachment, so arriving without a vehicle also shows
        // the warning.
        bool showError = attachments == null || !attachments.AnySafe(i => i.CanInteractWithZone());
        if (showError && !isShowingNoInteractionAlert)
        {
            isShowingNoInteractionAlert = true;
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(warningKey, string.Empty, 0f);
        }
    }

    public override void DisableUIElementHandler()
    {
        // The flag is cleared when hiding, so a later entry can show the warning again.
        if (isShowingNoInteractionAlert)
        {
            isShowingNoInteractionAlert = false;
            if (SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(warningKey);
            }
        }

        base.DisableUIElementHandler();
    }

    private bool TryGetAttachments(out List<VehicleAttachment> attachments)
    {
        attachments = null;
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
            return false;

        if (PlayerGroupManager.PlayerGroup == null)
            return false;

        if (PlayerGroupManager.PlayerGroup.vehicle == null)
            return false;

        attachments = PlayerGroupManager.PlayerGroup.vehicle.GetConnectedAttachments();
        return true;
    }
}
