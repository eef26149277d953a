/*
 * Drives a radial selection wheel on the HUD. It receives item lists from the in-game GUI manager
 * and binds them to the child wheel items. A controller stick, pointer hover or eye-tracker gaze
 * picks an item, and its localized title and description appear in the centre. OnEnable waits in a
 * coroutine for the GUI manager before subscribing to its data event, and OnDisable unsubscribes
 * and stops every coroutine. Show and Hide toggle the canvas group, the transition effects and the
 * legend, and block or restore player input while the wheel is open. selectedItemIndex is shared
 * by the stick handling in Update, the hover callbacks and Hide, which can fire the selected
 * item's action as the wheel closes.
 */
using UnityEngine;
using Rewired;
using FENRIREX;
using TMPro;

public sealed class HUDControlWheelView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textItemName;
    [SerializeField] private TextMeshProUGUI textItemDescription;
    [Space]
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private TSEffectsGroup inEffect;
    [SerializeField] private TSEffectsGroup outEffect;
    [Space]
    [SerializeField] private LegendButtonController legend;
    /// <summary>
    /// Position i in this array pairs with data[i]. Refresh binds only up to the shorter of the two
    /// lists.
    /// </summary>
    public HUDControlWheelItem[] wheelItems = new HUDControlWheelItem[0];
    public bool isShowing { get; private set; }
    public bool activatedActionManually { get; private set; }
    /// <summary>
    /// Records whether this view itself turned player input off, so closing re-enables input only
    /// when this view was the one that disabled it.
    /// </summary>
    private bool didBlockPlayerInputState;
    private System.Action<string, bool> onHoverWheelItem; // The event argument, data identifier and hover state.
    private System.Action<string> onPressWheelItem; // The event data identifier of the action.
    private System.Collections.Generic.List<WheelItemData> data = new System.Collections.Generic.List<WheelItemData>();
    /// <summary>
    /// -1 means nothing is selected. The index is used against both wheelItems and data, so each
    /// use checks it against the length it needs.
    /// </summary>
    private int selectedItemIndex = -1;
    /// <summary>
    /// Pending delayed deselect started when gaze leaves an item. The next hover event cancels it.
    /// </summary>
    private Coroutine DeselectRoutine;

    void OnEnable()
    {
        // Caches the handlers as delegate fields so Refresh hands the same instances to every
        // item.
        onHoverWheelItem = OnHoverWheelItem;
        onPressWheelItem = OnPressWheelItem;
        selectedItemIndex = -1;
        for (int i = 0; i < wheelItems.Length; i++)
        {
            wheelItems[i].ResetVisualEffects();
        }

        // Subscription is deferred because the GUI manager may not exist yet when this component
        // is enabled.
        StartCoroutine(SubscribeToWheelUpdatesRoutine());
    }

    System.Collections.IEnumerator SubscribeToWheelUpdatesRoutine()
    {
        while (!SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            yield return null;
        }

        if (this.enabled)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.onWheelDataUpdated += OnWheelDataUpdated;
        }
    }

    void OnDisable()
    {
        if (SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.onWheelDataUpdated -= OnWheelDataUpdated;
        }

        StopAllCoroutines();
    }

    void Update()
    {
        if (PlayerInput == null)
        {
            return;
        }

        if (isShowing == false)
        {
            return;
        }

        // The stick drives selection only when a controller is primary and gaze can't: either the
        // gaze point is invalid or gaze selection is off in settings. Otherwise the hover
        // callbacks own the selection.
        if (SingleSceneSingleton<TSInput.TSInputManager>.Exists && SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController())
        {
            if (!Tobii.Gaming.TobiiAPI.GetGazePoint().IsValid || (SingleSceneSingleton<SettingManager>.Exists && !SettingManager.CurrentData.tobiiConfiguration.controlWheelGazeSelectionEnabled))
            {
                int index = GetControllerInputItemSelectionIndex();

                // Returning the stick to the deadzone deselects the current item. Moving it to a
                // new sector deselects the old item (a no-op for -1) and highlights the new one.
                if (index == -1 && selectedItemIndex != -1)
                {
                    UpdateItemSelection(selectedItemIndex, false);
                }
                else if (index >= 0 && index != selectedItemIndex)
                {
                    UpdateItemSelection(selectedItemIndex, false);
                    UpdateItemSelection(index, true);
                }

                selectedItemIndex = index;

                // Submit fires only for an index that has data and only while no popup is open.
                if (selectedItemIndex >= 0 && selectedItemIndex < data.Count && !TSPopup.IsShowingPopup() && PlayerInput.GetButtonDown("UISubmit"))
                {
                    OnPressWheelItem(data[selectedItemIndex].identifier);
                }
            }
        }
    }

    /// <summary>
    /// forward true highlights the item and false un-highlights it. Out-of-range indexes, including
    /// -1, are ignored.
    /// </summary>
    void UpdateItemSelection(int index, bool forward)
    {
        if (index < 0 || index >= wheelItems.Length)
        {
            return;
        }

        wheelItems[index].OnControllerSelectDeselect(forward);
        UpdateCenterText();
    }

    int GetControllerInputItemSelectionIndex()
    {
        if (PlayerInput == null)
        {
            return -1;
        }

        if (SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingKeyboardMouse())
        {
            return -1;
        }

        float axisX = PlayerInput.GetAxis("UIControlWheelAxisX");
        float axisY = PlayerInput.GetAxis("UIControlWheelAxisY");
        // Both axes must sit within ±0.3 to count as idle. One axis beyond that threshold is
        // enough to select.
        float epsilon = 0.3f;

        if (axisX < epsilon && axisX > -epsilon && axisY < epsilon && axisY > -epsilon)
        {
            return -1;
        }

        float inputAngle = Mathf.Atan2(axisY, axisX) * Mathf.Rad2Deg;
        // Maps Atan2's -180..180 range onto 0..360.
        inputAngle = (inputAngle + 360) % 360;
        float itemAngle = 360f / wheelItems.Length;
        // The half-sector offset centres each sector on its angle. With 8 items, sectors are 45°,
        // so stick right (0°) gives floor(22.5/45) = 0, and up (90°) gives floor(112.5/45) = 2.
        int index = Mathf.FloorToInt((inputAngle + (itemAngle / 2)) / itemAngle);
        // The quarter-turn offset rotates the numbering. With 8 items, right becomes 2, up 4, left
        // 6 and down 0 (270° gives 6 + 2 = 8, which wraps to 0). The sum stays below twice the
        // length, so one subtraction is enough.
        index += wheelItems.Length / 4;
        if (index >= wheelItems.Length)
        {
            index -= wheelItems.Length;
        }

        return index;
    }

    /// <summary>
    /// Calling Show while the wheel is already showing does nothing.
    /// </summary>
    public void Show(string titleKey)
    {
        if (isShowing)
        {
            return;
        }

        isShowing = true;
        GUIUtil.SetTextLocalization(textTitle, titleKey);
        GUIUtil.SetTextLocalization(textItemName, string.Empty);
        GUIUtil.SetTextLocalization(textItemDescription, string.Empty);

        if (canvasGroup != null)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        if (inEffect != null)
        {
            inEffect.Play(true);
        }

        if (legend != null)
        {
            legend.Clear();
            // We only really need to set this legend to display the back button.
            legend.Add("UIBack", new ButtonLegendSettings(0, "UIBack", true, false, true, true), null);
        }

        // Refresh rebinds the current data, and blocking runs after isShowing is set so that
        // player input is turned off.
        Refresh();
        UpdateBlockingNavigation();
    }

    public void Hide(bool executeControllerSelectedItem)
    {
        if (!isShowing)
        {
            return;
        }

        // Release-to-select: the item selected at close time runs its action, but only when a
        // controller is primary or gaze is recent.
        if (executeControllerSelectedItem && (SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() || Tobii.Gaming.TobiiAPI.GetGazePoint().IsRecent()))
        {
            if (selectedItemIndex >= 0 && selectedItemIndex < data.Count)
            {
                OnPressWheelItem(data[selectedItemIndex].identifier);
            }
        }

        isShowing = false;
        // Reset after the optional press above, so the flag always reads false once Hide returns.
        activatedActionManually = false;
        GUIUtil.SetText(textItemName, string.Empty);
        GUIUtil.SetText(textItemDescription, string.Empty);
        selectedItemIndex = -1;

        for (int i = 0; i < wheelItems.Length; i++)
        {
            wheelItems[i].ResetVisualEffects();
        }

        if (canvasGroup != null)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        if (outEffect != null)
        {
            outEffect.Play(true);
        }

        if (legend != null)
        {
            legend.Clear();
        }

        // Runs after isShowing is cleared so input is restored only if this view had blocked it.
        UpdateBlockingNavigation();
    }

    void UpdateCenterText()
    {
        if (selectedItemIndex >= 0 && selectedItemIndex < data.Count)
        {
            GUIUtil.SetTextLocalization(textItemName, data[selectedItemIndex].titleKey);
            GUIUtil.SetTextLocalization(textItemDescription, data[selectedItemIndex].descriptionKey);
        }
        else
        {
            GUIUtil.SetText(textItemName, string.Empty);
            GUIUtil.SetText(textItemDescription, string.Empty);
        }
    }

    void UpdateBlockingNavigation()
    {
        if (SingleSceneSingleton<GameWorldManager>.Exists == false)
        {
            return;
        }

        GameWorldManager gameWorldManager = SingleSceneSingleton<GameWorldManager>.Instance;
        // Input is blocked only if it was enabled. That way the restore branch never turns on
        // input that something else switched off.
        if (isShowing && gameWorldManager.PlayerInputEnabled)
        {
            gameWorldManager.SetPlayerInputState(false);
            didBlockPlayerInputState = true;
        }
        else if (!isShowing && didBlockPlayerInputState && !gameWorldManager.PlayerInputEnabled)
        {
            gameWorldManager.SetPlayerInputState(true);
            didBlockPlayerInputState = false;
        }
    }
    void Refresh()
    {
        // Wheel items beyond data.Count keep whatever they were last bound to.
        for (int i = 0; i < wheelItems.Length && i < data.Count; i++)
        {
            wheelItems[i].Set(data[i], onHoverWheelItem, onPressWheelItem);
        }
        UpdateCenterText();
    }

    // Called from child HUDControlWheelItem on pointer enter and pointer exit.
    void OnHoverWheelItem(string dataIdentifier, bool state)
    {
        if (DeselectRoutine != null)
        {
            // Cancels any pending delayed deselect so it can't clear a selection made by this
            // newer hover.
            StopCoroutine(DeselectRoutine);
        }
        WheelItemData itemData = null;
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].identifier == dataIdentifier)
            {
                itemData = data[i];
                // Only entering an item selects it. An identifier not found in data leaves the
                // selection unchanged.
                if (state)
                {
                    selectedItemIndex = i;
                }
                break;
            }
        }

        // On exit with gaze selection active, the deselect is delayed two seconds so brief gaze
        // drift doesn't clear the centre text. Otherwise the selection clears at once, whichever
        // item was exited.
        if (!state)
        {
            // Wheel item deselected.
            if (gameObject.activeSelf &&
                SingleSceneSingleton<InGameGUIManager>.Exists &&
                SingleSceneSingleton<InGameGUIManager>.Instance.IsShowingControlWheel() &&
                Tobii.GameIntegration.Interop.IsConnected() &&
                SingleSceneSingleton<SettingManager>.Exists && SettingManager.CurrentData != null &&
                SettingManager.CurrentData.tobiiConfiguration.controlWheelGazeSelectionEnabled)
            {
                // The coroutine is stopped in OnDisable along with every other coroutine of this component.
                DeselectRoutine = StartCoroutine(DeselectItemRoutine(2));
            }
            else
            {
                selectedItemIndex = -1;
            }
        }

        UpdateCenterText();
    }

    System.Collections.IEnumerator DeselectItemRoutine(float secondsToWait)
    {
        yield return new WaitForSeconds(secondsToWait);

        // Clears the selection whichever item it was when the wait began.
        selectedItemIndex = -1;
        UpdateCenterText();
    }

    // Called indirectly when item is pressed from child HUDControlWheelItem.
    void OnPressWheelItem(string dataIdentifier)
    {
        // Takes the first entry with a matching identifier and invokes its action with a null
        // argument. activatedActionManually is set even when nothing matched.
        WheelItemData itemData = data.Find(d => d.identifier == dataIdentifier);
        if (itemData != null && itemData.action != null)
        {
            itemData.action(null);
        }
        activatedActionManually = true;
    }

    // Called from InGameGUIManager when new wheel data occurs.
    void OnWheelDataUpdated(System.Collections.Generic.List<WheelItemData> data)
    {
        // Keeps the received list itself. selectedItemIndex isn't reset, and later bounds checks
        // against data.Count guard against a shorter list.
        this.data = data;
        Refresh();
    }

    Rewired.Player PlayerInput
    {
        get
        {
            // Looked up on every access, so it follows whichever player the input manager reports
            // as primary.
            return SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer();
        }
    }

    SettingManager SettingManager { get { return SingleSceneSingleton<SettingManager>.Instance; } }
}
