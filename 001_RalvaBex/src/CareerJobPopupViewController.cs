/*
 * Shows a one-button popup whose title and description come from localization keys passed to
 * SetData. It closes when the OK button is clicked or when the primary player presses UISubmit or
 * UIBack. Closing pops this view from its navigation controller when there is one, then runs the
 * callback stored by the most recent SetData call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FENRIREX;
using TSInput;

public class CareerJobPopupViewController : TSViewController {
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI descriptionText;

    private System.Action onOkButtonPressed;

    private void Start() {
        okButton.onClick.AddListener(() => {
            OnOkButtonPressed();
        });
    }

    private void Update() {
        if(PlayerInput == null) {
            return;
        }

        // Either action closes the popup, so back behaves the same as OK.
        if (PlayerInput.GetButtonDown("UISubmit") || PlayerInput.GetButtonDown("UIBack")) {
            OnOkButtonPressed();
        }
    }

    public void SetData(string titleKey, string descriptionKey, System.Action onOkButtonPressed = null) {
        this.onOkButtonPressed = onOkButtonPressed;
        GUIUtil.SetTextLocalization(titleText, titleKey);
        GUIUtil.SetTextLocalization(descriptionText, descriptionKey);
    }

    private void OnOkButtonPressed() {
        if (NavigationController != null) {
            NavigationController.PopViewController(true);
        }

        if (onOkButtonPressed != null) {
            onOkButtonPressed();
        }
    }

    private Rewired.Player PlayerInput {
        get {
            return TSInputManager.Instance.GetPrimaryPlayer();
        }
    }
}
