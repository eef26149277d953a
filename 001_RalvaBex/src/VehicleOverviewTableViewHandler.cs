/*
 * Feeds the vehicle overview table to an EnhancedScroller. Awake registers the handler as the
 * scroller's delegate, so the scroller asks GetNumberOfCells and GetCellView for rows drawn from
 * the vehicles list. SetVehicleData swaps that list, and ReloadData has to follow before the
 * scroller shows the new rows.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class VehicleOverviewTableViewHandler : SelectableTableViewHandler {
    public List<VehicleOverviewViewCellData> vehicles = new List<VehicleOverviewViewCellData>();

    private Action onCellClickAction;

    private void Awake() {
        scroller.Delegate = this;
    }

    public void SetVehicleData(List<VehicleOverviewViewCellData> vehicles) {
        // Stores the caller's list itself, so later edits to it show up on the next reload.
        this.vehicles = vehicles;
    }

    public void SetOnCellClickAction(Action cellClickAction) {
        this.onCellClickAction = cellClickAction;
    }

    public void ReloadData() {
        scroller.ReloadData();
    }

    /// <summary>
    /// Runs the base press handling first, then the optional click callback when one is set.
    /// </summary>
    public override void OnPressCellEvent(int dataIndex) {
        base.OnPressCellEvent(dataIndex);

        if (onCellClickAction != null) {
            onCellClickAction();
        }
    }
    
    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        VehicleOverviewTableViewCell cell = base.GetCellView(scroller, dataIndex, cellIndex) as VehicleOverviewTableViewCell;
        cell.SetCellData(vehicles[dataIndex]);
        cell.RefreshCellView();
        return cell;
    }

    public override int GetNumberOfCells(EnhancedScroller scroller) {
        return GetNumberOfCells();
    }

    public int GetNumberOfCells() {
        return vehicles.Count;
    }
}
