/*
 * Shows a localized link label for a setting. It opens the option's values string as a URL when
 * its button is clicked, or when the row is selected and the primary player presses UISelect.
 * Opening needs both a URL and a description key.
 */
using System;
using TMPro;
using TSInput;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.Events;

[Serializable]
public class UrlOptionView : SettingsOptionView
{
    public TextMeshProUGUI textUrl;
    public Button urlButton;

    private bool isSelected;
    private string key = string.Empty;
    private string url = string.Empty;

    public override void SetViewData(SettingsCellData data, bool isRefresh)
    {
        base.SetViewData(data, isRefresh);

        url = data.GameOptionData.values;
        key = data.GameOptionData.descriptionKey;
        string text = TSLocalization.GetTranslation(key, false, true);

        textUrl.SetText(text);
        objectContainer.SetActive(true);
        if(urlButton != null)
        {
            // Clearing first keeps repeated SetViewData calls from stacking handlers, so one click
            // opens the URL once.
            urlButton.onClick.RemoveAllListeners();
            urlButton.onClick.AddListener(()=>OnClick());
        }
    }

    public override void Update()
    {
        base.Update();
        if(isSelected && primaryPlayer.GetButtonDown("UISelect"))
        {
            OnClick();
        }
    }

    private void OnClick()
    {
        if(url == null || url == string.Empty)
        {
            return;
        }
        
        if(key == null || key == string.Empty)
        {
            return;
        }
        
        Application.OpenURL(url);
    }

    /// <summary>
    /// Lets the table cell mark the view selected without a selection event, so the UISelect check
    /// in Update applies.
    /// </summary>
    public void SetCustomSelectedState(bool state)
    {
        isSelected = state;
    }

    public override void OnSelect()
    {
        isSelected = true;
        base.OnSelect();
    }

    public override void OnDeselect()
    {
        isSelected = false;
        base.OnDeselect();
    }

    private Player primaryPlayer { get { return TSInputManager.Instance.GetPrimaryPlayer(); } }
}
