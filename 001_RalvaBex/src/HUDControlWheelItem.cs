/*
 * Drives one slot of a control wheel. Set fills the slot from a WheelItemData: it picks the
 * enabled or disabled visuals, the action icon and the toggle objects, and stores the identifier
 * and both callbacks. Hover is reported through onHoverCallback with that identifier, together
 * with the hover effect, on pointer enter and exit, gaze focus, controller selection and disable.
 * A press calls onPressCallback. Pointer hover is ignored while a recent gaze point exists and
 * gaze selection is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FENRIREX;

public class HUDControlWheelItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    #region Properties
    private SettingManager SettingManager {
        get { return SettingManager.Instance; }
    }
    private InGameGUIManager InGameGUIManager {
        get { return InGameGUIManager.Instance; }
    }
    #endregion

    #region Inspector
    [SerializeField]
    private GameObject objectDisabled;
    [SerializeField]
    private GameObject objectEnabled;
    [SerializeField]
    private GameObject[] objectsToggleOn;
    [SerializeField]
    private GameObject[] objectsToggleOff;
    [SerializeField]
    private Image[] imagesActionIcon;
    [SerializeField]
    private TSEffectGroupsTrigger hoverEffectTrigger;
    #endregion

    #region Data
    private string cachedIconKey;
    private string cachedIdentifier;
    private System.Action<string, bool> onHoverCallback;
    private System.Action<string> onPressCallback;
    /// <summary>
    /// Null when the object has no GazeAwareUI component, in which case gaze never drives this
    /// item.
    /// </summary>
    private GazeAwareUI gazeAwareUI;
    #endregion

    #region Main
    private void Start()
    {
        gazeAwareUI = GetComponent<GazeAwareUI>();
        if(gazeAwareUI != null) {
            gazeAwareUI.OnGazeFocusEvent += HUDControlWheelItem_OnGazeFocusEvent;
        }
    }

    private void HUDControlWheelItem_OnGazeFocusEvent(bool hasFocus)
    {
        // Gaze is ignored unless the wheel is showing and this slot is enabled. Gaze selection
        // turned off in settings also blocks it, but that check applies only when the
        // SettingManager exists.
        if (!InGameGUIManager.IsShowingControlWheel() || objectDisabled.activeSelf || (SettingManager.Exists && !SettingManager.CurrentData.tobiiConfiguration.controlWheelGazeSelectionEnabled))
        {
            return;
        }

        if (hasFocus && onHoverCallback != null)
        {
            this.onHoverCallback(this.cachedIdentifier, true);
            this.hoverEffectTrigger.Trigger(true);
        }
        else if (!hasFocus && this.onHoverCallback != null)
        {
            this.onHoverCallback(cachedIdentifier, false);
            this.hoverEffectTrigger.Trigger(false);
        }
    }
    #endregion

    #region Publics
    public void Set(WheelItemData data, System.Action<string, bool> onHoverCallback, System.Action<string> onPressCallback) {
        if (data == null) {
            data = new WheelItemData();
        }

        // An item with a null or empty identifier is shown as disabled, even if exists was set.
        if(string.IsNullOrEmpty(data.identifier)) {
            data.exists = false;
        }
        
        this.onHoverCallback = onHoverCallback;
        this.onPressCallback = onPressCallback;

        // Only the enabled object's state is compared, and the disabled object is always set to
        // the opposite state.
        if (objectEnabled.activeSelf != data.exists) {
            GUIUtil.SetActive(objectEnabled, data.exists);
            GUIUtil.SetActive(objectDisabled, !data.exists);
        }

        // The sprite is loaded and applied only when the icon key differs from the key cached by
        // the previous Set call.
        if (cachedIconKey != data.iconKey) {
            Sprite newIconSprite = IconResources.LoadIconSprite(IconFolderTypes.Icons, IconSizeTypes.X64, data.iconKey);
            // Not optimal, but acceptable.
            for (int i = 0; i < imagesActionIcon.Length; i++) {
                GUIUtil.SetImageSprite(imagesActionIcon[i], newIconSprite);
            }
        }

        SetItemToggleState(data.isActive);

        // These are cached after the visuals are updated, so the icon comparison above sees the
        // previous key.
        cachedIdentifier = data.identifier;
        cachedIconKey = data.iconKey;
    }

    public void ResetVisualEffects()
    {
        if(hoverEffectTrigger != null)
        {
            hoverEffectTrigger.ResetTweensManual();
        }
    }

    /// <summary>
    /// Notifies this item about a controller hover or deselect, all items on the wheel must implement this.
    /// </summary>
    public void OnControllerSelectDeselect(bool forward) {
        if (forward) {
            if (onHoverCallback != null) {
                onHoverCallback(cachedIdentifier, true);
            }
        } else {
            if (onHoverCallback != null) {
                onHoverCallback(cachedIdentifier, false);
            }
        }

        if (hoverEffectTrigger != null) {
            hoverEffectTrigger.Trigger(forward);
        }
    }
    #endregion

    #region Actions
    /// <summary>
    /// Objects in objectsToggleOn show while the item is active, and objects in objectsToggleOff
    /// show while it is not.
    /// </summary>
    private void SetItemToggleState(bool newState) {
        for (int i = 0; i < objectsToggleOn.Length; i++) {
            GUIUtil.SetActive(objectsToggleOn[i], newState);
        }
        for (int i = 0; i < objectsToggleOff.Length; i++) {
            GUIUtil.SetActive(objectsToggleOff[i], !newState);
        }
    }

    public void OnPressAction() {
        if (onPressCallback != null) {
            onPressCallback(cachedIdentifier);
        }
    }
    #endregion

    #region Pointer
    public void OnPointerEnter(PointerEventData eventData) {

        // Skipped while gaze selection is on and a recent gaze point exists, which leaves hover to
        // the gaze focus event.
        if(Tobii.Gaming.TobiiAPI.GetGazePoint().IsRecent() && SettingManager.CurrentData.tobiiConfiguration.controlWheelGazeSelectionEnabled)
        {
            return;
        }

        if (onHoverCallback != null) {
            onHoverCallback(cachedIdentifier, true);
        }
        hoverEffectTrigger.Trigger(true);
    }

    public void OnPointerExit(PointerEventData eventData) {

        if (Tobii.Gaming.TobiiAPI.GetGazePoint().IsRecent() && SettingManager.CurrentData.tobiiConfiguration.controlWheelGazeSelectionEnabled)
        {
            return;
        }

        if (onHoverCallback != null) {
            onHoverCallback(cachedIdentifier, false);
        }
        hoverEffectTrigger.Trigger(false);
    }
    #endregion
    /// <summary>
    /// Sends a final unhover for this identifier and plays the hover-off effect whenever the object
    /// is disabled.
    /// </summary>
    private void OnDisable() {
        if (onHoverCallback != null) {
            onHoverCallback(cachedIdentifier, false);
        }
        hoverEffectTrigger.Trigger(false);
    }
}
