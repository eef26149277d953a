/*
 * Feeds a list of jobs to a selectable scroller and reports which job is chosen. SetJobsData keeps
 * the caller's list without reloading, so ReloadData must follow before the scroller shows it.
 * OnPressCellEvent runs the base handling, then the click callback if one was set.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;

using UnityEngine;

    public class JobsBoardTableView : SelectableTableViewHandler
    {
        private List<JobBoardViewCellData> jobs = new List<JobBoardViewCellData>();
        private Action onCellClickAction = null;

        private void Awake()
        {
            scroller.Delegate = this;
    }

    public void SetJobsData(List<JobBoardViewCellData> jobs)
    {
        this.jobs = jobs;
    }

    public void SetOnCellClickAction(Action cellClickAction)
    {
          onCellClickAction = cellClickAction;
    }
    public void ReloadData()
    {
        scroller.ReloadData();
    }

    public override void OnPressCellEvent(int dataIndex)
    {
        base.OnPressCellEvent(dataIndex);

        if (onCellClickAction != null)
        {
            onCellClickAction();
        }

    }

    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        JobsBoardTableCell cellView = base.GetCellView(scroller, dataIndex, cellIndex) as JobsBoardTableCell;
        cellView.SetCellData(jobs[dataIndex]);
        cellView.RefreshCellView();
        return cellView;
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        return jobs.Count;
    }

    public int GetSelectedJobIndex()
    {
        // An out-of-range selection, such as any selection on an empty list, falls back to 0
        // rather than throwing. Otherwise the method returns the entry's jobIndex, not its row.
        if (SelectedCell < 0 || SelectedCell >= jobs.Count)
        {
            return 0;
        }

        return jobs[SelectedCell].jobIndex;
    }
}
