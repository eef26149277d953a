/*
 * Feeds the scroller one SettingsCellData per visible setting of a chosen settings type and relays
 * each cell's value change through OnCellValueChangeEvent. SetSettingsTo builds the list and
 * reloads. The scroller then asks for the cell count and for each cell view, which is bound to its
 * data and refreshed.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

public class SettingsTableView : SelectableTableViewHandler
{
    public Action<SettingsCellData> OnCellValueChangeEvent;

    private List<SettingsCellData> currentSettings = new List<SettingsCellData>();

    private void Awake()
    {
        // Makes the scroller request counts and cell views from this handler.
        scroller.Delegate = this;
    }

    public void SetSettingsTo(SettingsViewType type, List<GameSettingObject> settingValues)
    {
        var settings = DataSheet.GameOptionModel.GetSettingsForType(type);
        currentSettings = new List<SettingsCellData>(settings.Count);
        var index = 0;

        for(var i = 0; i < settings.Count; ++i)
        {
            // Don't show settings that are only in the gameplay
            if(settings[i].onlyInGameplay && !RFSSceneUtil.IsInGame())
            {
                continue;
            }

            var foundValue = settingValues.Find(s => s.identifier == settings[i].identifier);
            // index counts only the settings that are kept, so each row's dataIndex equals its
            // position in currentSettings. Example: [A gameplay-only, B, C] outside gameplay puts
            // B at 0 and C at 1.
            currentSettings.Add(new SettingsCellData(index++, settings[i], foundValue.currentValue, OnCellValueChanged));
        }

        ReloadData();
    }

    public void OnCellValueChanged(int dataIndex)
    {
        var dataCell = currentSettings[dataIndex];
        if(OnCellValueChangeEvent != null)
        {
            OnCellValueChangeEvent(dataCell);
        }
    }

    private void ReloadData()
    {
        scroller.ReloadData();

        ResetCellSelection();
    }

    public override EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cell = base.GetCellView(scroller, dataIndex, cellIndex) as SettingsTableCell;
        cell.SetOwner(this);
        cell.SetCellData(currentSettings[dataIndex]);
        cell.RefreshCellView();

        return cell;
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        return currentSettings.Count;
    }
}
