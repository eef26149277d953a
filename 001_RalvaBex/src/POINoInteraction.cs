/*
 * Shows a localised warning alert keyed by warningKey while the player is at this point and hides
 * it on leaving. Nothing happens when no in-game GUI manager exists.
 */
using UnityEngine;

public sealed class POINoInteraction : PointOfInterest
{
    [SerializeField]
    private string warningKey;

    public override void ShowUIElementHandler()
    {
        if (SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(warningKey, string.Empty, 0f);
        }
    }

    public override void DisableUIElementHandler()
    {
        if (SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(warningKey);
        }
    }
}
