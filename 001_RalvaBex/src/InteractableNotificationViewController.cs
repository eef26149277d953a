/*
 * Displays one on-screen prompt made of a localized description and a legend button for an input
 * action. The button's keyboard-or-gamepad look follows FENRIREXIconPlatform.Instance. Awake
 * subscribes to its change event and applies the current platform at once. SetData reuses that
 * stored flag when it fills the button.
 */
using TMPro;
using FENRIREX;
using UnityEngine;

public class InteractableNotificationViewController : TSViewController
{
    #region Private Fields
    [SerializeField]
    private LegendButton legendButton;

    [SerializeField]
    private TextMeshProUGUI textDescription;
    #endregion

    #region Private Fields
    private bool isShowingKBM;
    #endregion

    private string descriptionKey = string.Empty;

    private void Awake()
    {
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += UpdateLegendButtonShowType;
        UpdateLegendButtonShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the platform singleton no longer calls into this destroyed view.
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= UpdateLegendButtonShowType;
    }

    #region Private Initialization
    private void UpdateLegendButtonShowType(FENRIREXIconPlatformTypes platform)
    {
        isShowingKBM = platform == FENRIREXIconPlatformTypes.PCKeyboard;
        legendButton.UpdateShow(isShowingKBM);
    }
    #endregion

    public void SetData( string descriptionKey, string actionKey)
    {
        this.descriptionKey = descriptionKey;

        // Stays null when the action has no entry in ActiontoIconTable, so the button gets no
        // override text.
        string overrideText = null;
        if (RFSInput.ActiontoIconTable.ContainsKey(actionKey))
            overrideText = RFSInput.ActiontoIconTable[actionKey];

        var buttonData = new ButtonLegendSettings(0, overrideText, true, true, true, false);
        legendButton.Set(actionKey, buttonData,null,isShowingKBM);

        GUIUtil.SetTextLocalization(textDescription, descriptionKey);
    }        
    #region Public Functions
    public string GetActionKey()
    {
        return legendButton.ActionKey;
    }

    public string GetDescriptionKey()
    {
        return descriptionKey;
    }
    #endregion
}
