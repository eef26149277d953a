/*
 * Builds and tracks a row of LegendButton instances under this transform. It listens for icon
 * platform changes and switches every button between button style and icon style, using button
 * style only for mouse and keyboard. Standard button types map to fixed action names, whose icons
 * come from the RFSInput action-to-icon table. Buttons are removed by action key or all at once.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using Rewired;

public class LegendButtonController : MonoBehaviour
{
    [SerializeField] private LegendButton legendButtonPrefab;

    /// <summary>
    /// Also applied to buttons that Add creates later.
    /// </summary>
    private bool showAsButtons;

    List<LegendButton> activeLegendButtons = new List<LegendButton>();

    private void Awake()
    {
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += UpdateLegendButtonShowType;

        // Applies the current platform once, because the event only reports later changes.
        UpdateLegendButtonShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
    }

    private void OnDestroy()
    {
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= UpdateLegendButtonShowType;
    }

    private void UpdateLegendButtonShowType(FENRIREXIconPlatformTypes platform)
    {
        showAsButtons = platform == FENRIREXIconPlatformTypes.MouseKeyboard;
        for (int i = 0; i < activeLegendButtons.Count; i++) {
            activeLegendButtons[i].UpdateShow(showAsButtons);
        }
    }

    public void Add(string actionTextKey, ButtonLegendSettings buttonSettings, Action callback = null)
    {

        if (legendButtonPrefab == null) {
            Debug.Log("Unable to create button, no prefab defined!");
            return;
        }

        // The new button is added to the list even if Set was skipped.
        LegendButton button = Instantiate(legendButtonPrefab, transform);

        if (button != null) {
            button.Set(actionTextKey, buttonSettings, callback, showAsButtons);
        }

        activeLegendButtons.Add(button);
    }

    public void AddStandardButton(StandardButtonType type, Action callback = null, int rewiredPlayerId = 0)
    {
        string textKey = StandardButtonTypeToRFSInputString(type);
        if (!string.IsNullOrEmpty(textKey)) {
            // All display and input options are set to true here, and the icon key is read from
            // the table under the same action name.
            Add(textKey, new ButtonLegendSettings( rewiredPlayerId, RFSInput.ActiontoIconTable[textKey], true, true, true, true ), callback);
        }
    }

    /// <summary>
    /// Only the first button with a matching action key is removed; any duplicates stay.
    /// </summary>
    public void Remove(string actionTextKey)
    {
        for (int i = 0; i < activeLegendButtons.Count; i++) {
            if (activeLegendButtons[i].ActionKey == actionTextKey) {
                RemoveInternal(i);
                break;
            }
        }
    }

    public void RemoveStandardButton(StandardButtonType type)
    {
        string textKey = StandardButtonTypeToRFSInputString(type);
        if (!string.IsNullOrEmpty(textKey)) {
            Remove(textKey);
        }
    }

    public void Clear()
    {
        // Iterates from the end so RemoveAt does not shift entries that have not been visited yet.
        for (int i = activeLegendButtons.Count - 1; i >=0; i--) {
            RemoveInternal(i);
        }
    }

    private void RemoveInternal(int toRemoveIndex)
    {
        if (toRemoveIndex < 0 || toRemoveIndex >= activeLegendButtons.Count) {
            return;
        }

        // A null entry is still removed from the list.
        if (activeLegendButtons[toRemoveIndex] != null) {
            GameObject.Destroy(activeLegendButtons[toRemoveIndex].gameObject);
        }
        activeLegendButtons.RemoveAt(toRemoveIndex);
    }

    private string StandardButtonTypeToRFSInputString(StandardButtonType type)
    {
        switch (type) {
            case StandardButtonType.Submit:
                return "UISubmit";
            case StandardButtonType.Select:
                return "UISelect";
            case StandardButtonType.Ok:
                return "UIOk";
            case StandardButtonType.Yes:
                return "UIYes";
            case StandardButtonType.No:
                return "UINo";
            case StandardButtonType.Cancel:
                return "UICancel";
            case StandardButtonType.Back:
                return "UIBack";
        }

        // Unknown types return null, which both standard-button methods treat as a no-op.
        Debug.Log("Undefined type is used");
        return null;
    }
}
