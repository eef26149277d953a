using System;
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// Handles the Farm workers.
/// </summary>
public class WorkersViewHandler : MonoBehaviour, IEnhancedScrollerDelegate {
    /// <summary>
    /// Job list; rows come from the list set by SetCellData, and the handler is the scroller's
    /// delegate.
    /// </summary>
    [SerializeField] private EnhancedScroller scroller;
    [SerializeField] private WorkersViewCell cellPrefab;
    /// <summary>
    /// Not read by any code in this class.
    /// </summary>
    public float jumpToCellTime = 0.4f;
    
    private List<FarmWorkerProgressionViewData> workersViewCellData = new List<FarmWorkerProgressionViewData>();
    
    private void Awake() {
        scroller.Delegate = this;
    }

    /// <summary>
    /// Forces the scroller to reload all of the data and visible cells.
    /// </summary>
    public void ReloadData() {
        scroller.ReloadData();
    }

    /// <summary>
    /// This will refresh all the views that are active.
    /// </summary>
    public void RefreshActiveCellViews() {
        scroller.RefreshActiveCellViews();
    }

    public void SetCellData(List<FarmWorkerProgressionViewData> data) {
        // The list is kept by reference; call ReloadData or RefreshActiveCellViews so the scroller
        // shows the change.
        workersViewCellData = data;
    }

    /// <summary>
    /// Callback for creating an Worker cell, also assigning all the dynamic data for each cell.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">This is the data index for the cell.</param>
    /// <param name="cellIndex">This is the cell index. Normally you don't
    /// need to worry about this. However, if you want access to a cell
    /// that's currently active, you'll need this index</param>
    /// <returns>A fully configured Worker item for the cell.</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        // The prefab must have a WorkersViewCell, otherwise the cast gives null and the next line
        // throws.
        WorkersViewCell cell = scroller.GetCellView(cellPrefab) as WorkersViewCell;
        cell.SetCellData(workersViewCellData[dataIndex]);
        cell.RefreshCellView();
        return cell;
    }

    /// <summary>
    /// Callback for determining the number of cells in the scroller.
    /// This is needed to know how many rows are needed to display
    /// your data set.
    /// </summary>
    /// <param name="scroller">The scroller requesting the number of cells.</param>
    /// <returns>The number of cells in the scroller.</returns>
    public int GetNumberOfCells(EnhancedScroller scroller) {
        return workersViewCellData.Count;
    }

    /// <summary>
    /// Callback for determining the size of the cell. Since this is
    /// not a FixedSizeEnhancedScroller, we need to return this value.
    /// This callback might get called more than once per cell, so
    /// if possible, you want to cache this value in a variable so
    /// you don't need to run heavy calculations here.
    /// </summary>
    /// <param name="scroller">The scroller that needs to know the size of this cell.</param>
    /// <param name="dataIndex">The cell data index that the scroller needs.</param>
    /// <returns>The cell size of the preferred size of this cell.</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
        // 50 is the fallback row height when no prefab or RectTransform is found.
        if (cellPrefab == null) {
            return 50F;
        }

        RectTransform rectTransform = cellPrefab.GetComponent<RectTransform>();
        if (rectTransform == null) {
            return 50F;
        }
        
        // Every row is given the prefab's own height, so all rows have the same size.
        return rectTransform.sizeDelta.y;
    }
}
