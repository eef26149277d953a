/*
 * Owns the five possible right-side views of a settings row and shows the one that matches the
 * option's view type. It keeps that view as ActiveView so the row can forward selection and
 * per-frame updates to it.
 */
using System;
using UnityEngine;

[Serializable]
public class SettingsContentRight
{
    [SerializeField]
    private ButtonsView buttonsView;
    [SerializeField]
    private ProgressbarView progressBarView;
    [SerializeField]
    private OptionsPickerView optionPickerView;
    [SerializeField]
    private HelpOptionView helpOptionView;
    [SerializeField]
    private UrlOptionView urlOptionView;

    public SettingsOptionView ActiveView { get; private set; }
    
    public void Set(SettingsCellData data, bool isRefresh)
    {
        SettingsOptionView viewSelected = null;

        switch(data.GameOptionData.ViewType)
        {
            case SettingsOptionType.Help:
                viewSelected = helpOptionView;
                break;
            case SettingsOptionType.Buttons:
                viewSelected = buttonsView;
                break;
            case SettingsOptionType.Progress:
                // Both progress types share one view; the flag chooses between whole-number
                // percent and two-decimal display.
                progressBarView.ShowPercentage = false;
                viewSelected = progressBarView;
                break;
            case SettingsOptionType.ProgressPerc:
                progressBarView.ShowPercentage = true;
                viewSelected = progressBarView;
                break;
            case SettingsOptionType.OptionPicker:
                viewSelected = optionPickerView;
                break;
            case SettingsOptionType.Url:
                viewSelected = urlOptionView;
                break;
        }

        // All views are hidden first, and SetViewData then shows the chosen one by reactivating
        // its container; reversing the order would hide the chosen view. A view type with no case
        // leaves every view hidden and ActiveView null.
        helpOptionView.Disable();
        buttonsView.Disable();
        progressBarView.Disable();
        optionPickerView.Disable();
        urlOptionView.Disable();

        if(viewSelected != null)
        {
            viewSelected.SetViewData(data, isRefresh);
        }

        ActiveView = viewSelected;
    }

    public void Update()
    {
        if(ActiveView != null)
        {
            ActiveView.Update();
        }
    }

    /// <summary>
    /// Returned whether or not it is the active view.
    /// </summary>
    public UrlOptionView GetUrlOptionView()
    {
        return urlOptionView;
    }
}
