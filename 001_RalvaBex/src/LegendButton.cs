/*
 * One entry in a button legend, showing a localized action label either as a controller icon row
 * or as a clickable button. It fires a callback when the bound action's button is pressed on the
 * configured input player, or when the button is clicked. Set supplies the action, display
 * settings and callback and must run before any input is handled. Language changes re-read the
 * label. ButtonLegendSettings holds the display and input options, which cannot change after
 * construction.
 */
using System;
using TMPro;
using FENRIREX;
using TSInput;
using UnityEngine;

public class LegendButton : MonoBehaviour
{

    [SerializeField] private GameObject objectController;
    [SerializeField] private GameObject objectButton;

    [SerializeField] private FENRIREXIconPlatformView iconPlatformView;

    [SerializeField] private TextMeshProUGUI textActionController;
    [SerializeField] private TextMeshProUGUI textActionButton;

    [SerializeField] private TextMeshProUGUI textInputButton;

    /// <summary>
    /// Built in Set from the action key; it stays empty until then.
    /// </summary>
    private string cachedLocalizationKey = string.Empty;
    private Action inputCallback;
    private ButtonLegendSettings buttonSettings;

    public string ActionKey { get; private set; }

    private Rewired.Player playerInput;

    private void Start() {
        TSLocalization.OnLocalizationUpdated += OnLocalizationUpdated;
    }

    private void OnDestroy() {
        TSLocalization.OnLocalizationUpdated -= OnLocalizationUpdated;
    }

    /// <summary>
    /// Stays idle until Set has found an input player and received a callback.
    /// </summary>
    private void Update() {

        if (playerInput == null || inputCallback == null) {
            return;
        }

        // When checkInputIfButtonActive is false and the clickable button is visible, the hardware
        // button is ignored and only a click, through OnPressButton, fires the callback.
        if (!buttonSettings.checkInputIfButtonActive) {
            if (objectButton.activeSelf) {
                return;
            }
        }

        if (TSPopup.IsShowingPopup()) {
            return;
        }

        if (playerInput.GetButtonDown(ActionKey)) {
            inputCallback();
        }
    }

    public void Set(string actionKey, ButtonLegendSettings buttonSettings, Action callback, bool showAsButtons)
    {
        ActionKey = actionKey;

        this.buttonSettings = buttonSettings;

        inputCallback = callback;

        if (SingleSceneSingleton<TSInputManager>.Exists) {
            playerInput = SingleSceneSingleton<TSInputManager>.Instance.GetRewiredPlayer(buttonSettings.rewiredPlayerId);
        }

        if (iconPlatformView != null) {
            iconPlatformView.SetIconKey(buttonSettings.iconKey);
        }

        // For example, the action key UISubmit gives the key action_uisubmit.
        cachedLocalizationKey = "action_"+actionKey.ToLowerInvariant();

        // Called directly because the localization event only fires on later language changes.
        OnLocalizationUpdated();

        if (textInputButton != null && buttonSettings.showInputButtonTextInButton) {
            if (playerInput != null && playerInput.controllers != null && playerInput.controllers.maps != null) {
                // Uses the first keyboard map for the action; the key code name has Alpha removed,
                // so Alpha1 shows as 1.
                Rewired.ActionElementMap map = playerInput.controllers.maps.GetFirstButtonMapWithAction(Rewired.ControllerType.Keyboard, ActionKey, false);
                if (map != null) {
                    string keyName = map.keyCode.ToString();
                    keyName = keyName.Replace("Alpha", string.Empty);
                    textInputButton.SetText(keyName);
                }
            }
        }

        UpdateShow(showAsButtons);
    }

    private void OnLocalizationUpdated()
    {
        string localizedText = TSLocalization.GetTranslation(cachedLocalizationKey, false, true);

        GUIUtil.SetText(textActionController, localizedText);
        GUIUtil.SetText(textActionButton, localizedText);
    }

    /// <summary>
    /// Does nothing before Set. The controller-style object shows only in icon mode with
    /// showDuringIcon, and the button object and its key text only in button mode with their own
    /// flags.
    /// </summary>
    public void UpdateShow(bool showAsButtons)
    {
        if (buttonSettings == null) {
            return;
        }

        GUIUtil.SetActive(objectController, !showAsButtons && buttonSettings.showDuringIcon );
        GUIUtil.SetActive(objectButton, showAsButtons && buttonSettings.showDuringButton );

        GUIUtil.SetActive(textInputButton, showAsButtons && buttonSettings.showInputButtonTextInButton);
    }

    /// <summary>
    /// Also requires an input player, so a click does nothing when Set found none.
    /// </summary>
    public void OnPressButton()
    {
        if (playerInput == null || inputCallback == null) {
            return;
        }

        inputCallback();
    }
}

public class ButtonLegendSettings
{
    public int rewiredPlayerId { get; private set; }
    public string iconKey { get; private set; }
    public bool showDuringIcon { get; private set; }

    public bool showDuringButton { get; private set; }

    public bool showInputButtonTextInButton { get; private set; }

    public bool checkInputIfButtonActive { get; private set; }

    /// <summary>
    /// Every display and input option defaults to true.
    /// </summary>
    public ButtonLegendSettings(int rewiredPlayerId, string iconKey, bool showDuringIcon = true, bool showDuringButton = true, bool showInputButtonTextInButton = true, bool checkInputIfButtonActive = true)
    {
        this.rewiredPlayerId = rewiredPlayerId;
        this.iconKey = iconKey;
        this.showDuringButton = showDuringButton;
        this.showDuringIcon = showDuringIcon;
        this.showInputButtonTextInButton = showInputButtonTextInButton;
        this.checkInputIfButtonActive = checkInputIfButtonActive;
    }
}
