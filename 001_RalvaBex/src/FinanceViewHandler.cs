using System;
using System.Collections.Generic;

using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class FinanceViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
    #region serialized params

    // note that any SerializeFields are available in the Unity inspector
    [SerializeField]
    private EnhancedScroller scroller;

    [SerializeField]
    private FinanceViewCell cellPrefab;
    #endregion

    public float jumpToCellTime = 0.4f;

    private List<FinanceViewCellData> expenseCategoryData = new List<FinanceViewCellData>();

    private void Awake()
    {
        scroller.Delegate = this;
    }

    /// <summary>
    /// The first call takes the list by reference; later calls only copy expenses into the rows
    /// already held.
    /// </summary>
    public void SetExpenseCatergorieData(List<FinanceViewCellData> data)
    {
        if (expenseCategoryData.Count != 0)
        {
            UpdateExpenseCatergorieData(data);
        }
        else
        {
            expenseCategoryData = data;
        }
    }

    /// <summary>
    /// Rows match on expenseType. Incoming types not already present are dropped, and existing rows
    /// with no match keep their old values.
    /// </summary>
    private void UpdateExpenseCatergorieData(List<FinanceViewCellData> data)
    {
        for (int i = 0; i < expenseCategoryData.Count; i++)
        {
            for (int j = 0; j < data.Count; j++)
            {
                if (expenseCategoryData[i].expenseType == data[j].expenseType)
                {
                    expenseCategoryData[i].expenses = data[j].expenses;
                    // The array is shared, not copied, so later changes to the caller's array show
                    // up in the table.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Without a reload or refresh, a changed list is not drawn.
    /// </summary>
    public void ReloadData()
    {
        scroller.ReloadData();
    }

    public void RefreshActiveCellViews()
    {
        scroller.RefreshActiveCellViews();
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        FinanceViewCell cellView = scroller.GetCellView(cellPrefab) as FinanceViewCell;
        // SetCellData already refreshes, so the view is refreshed twice per call.
        cellView.SetCellData(expenseCategoryData[dataIndex]);
        cellView.RefreshCellView();
        return cellView;
    }

    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return expenseCategoryData.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
    /// to be uniform size.
    /// </summary>
    /// <param name="scroller">The scroll view requesting the data</param>
    /// <param name="dataIndex">The index of the data that the scroll view is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (cellPrefab == null)
        {
            return 50f;
        }
        var rect = cellPrefab.GetComponent<RectTransform>();
        if (rect == null)
        {
            return 50f;
        }
        return rect.sizeDelta.y;
    }
}
