using UnityEngine;
using TMPro;

/// <summary>
/// Individual container of alerts for the alert view. Handles the visual display of each alert container.
/// </summary>
public class HUDAlertViewContainer : MonoBehaviour {
    /// <summary>
    /// One alert slot; HUDAlertView treats it as free while its GameObject is inactive.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textDescription;

    /// <summary>
    /// Set by HUDAlertView when the alert is shown and reset to empty when cleared.
    /// </summary>
    [HideInInspector]
    public string sourceID;
    public string currentDisplayedKey
    {
        get;
        private set;
    }

    /// <summary>
    /// The raw key is kept so HUDAlertView can find alerts by key; only the label shows localized
    /// text.
    /// </summary>
    public void SetText(string textKey) {
        currentDisplayedKey = textKey;
        GUIUtil.SetTextLocalization(textDescription, textKey);
    } 
}
