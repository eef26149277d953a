using System;
using System.Collections.Generic;
using UnityEngine;
using TSInput;
using FENRIREX;

/// <summary>
/// A grid with one cell per item of its data set and one highlighted (selected) cell. The UI
/// selection moves between the cells; subclasses report choices through OnSendMessage.
/// </summary>
public abstract class SelectableGridViewHandler<TCell, TData> : MonoBehaviour where TCell : SelectableGridViewCell<TData>
{
    [SerializeField]
    protected TCell cellPrefab;
    [SerializeField]
    private Transform cellContainer;

    protected List<TCell> cells = new List<TCell>();
    protected Rewired.Player player;

    private List<TData> dataSet = new List<TData>();
    private int highlights;

    public int SelectedCell { get; private set; }

    /// <summary>
    /// A message name and its argument, such as a chosen item.
    /// </summary>
    public event Action<string, object> OnSendMessage;

    protected virtual void Start()
    {
        player = SingleSceneSingleton<TSInputManager>.Instance.GetRewiredPlayer(0);
    }

    public void SetDataSet(List<TData> dataSet)
    {
        this.dataSet = dataSet;
        ReloadData();
    }

    /// <summary>
    /// One cell per item, reusing the cells there are; the selection stays on its index while
    /// there are that many cells.
    /// </summary>
    public void ReloadData()
    {
        Transform container = cellContainer != null ? cellContainer : transform;

        while (cells.Count > dataSet.Count)
        {
            Destroy(cells[cells.Count - 1].gameObject);
            cells.RemoveAt(cells.Count - 1);
        }
        while (cells.Count < dataSet.Count)
        {
            TCell cell = Instantiate(cellPrefab, container);
            cell.SetOwner(this, Highlight);
            cells.Add(cell);
        }

        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].data = dataSet[i];
            cells[i].Refresh();
        }

        if (SelectedCell >= cells.Count)
        {
            SelectedCell = 0;
        }
    }

    /// <summary>
    /// Highlights the cell at index; with setFocus it also takes the UI selection. An index
    /// outside the cells is ignored.
    /// </summary>
    public void SelectCell(int index, bool setFocus, bool jumpToCell = false)
    {
        if (index < 0 || index >= cells.Count)
        {
            return;
        }

        if (jumpToCell)
        {
            JumpToCell(index, true, setFocus);
            return;
        }

        // Focus highlights the cell through its select event; without one it is highlighted here.
        int highlightsBefore = highlights;
        if (setFocus)
        {
            UGUIUtil.SetSelectedGameObject(cells[index].gameObject);
        }
        if (highlights == highlightsBefore)
        {
            Highlight(cells[index]);
        }
    }

    /// <summary>
    /// Every cell is laid out in the grid, so jumping to one, instantly or not, selects it.
    /// </summary>
    public void JumpToCell(int index, bool instant, bool setFocus)
    {
        SelectCell(index, setFocus);
    }

    public TCell GetSelectedCell()
    {
        return SelectedCell >= 0 && SelectedCell < cells.Count ? cells[SelectedCell] : null;
    }

    public virtual void OnCellHighlighted(SelectableGridViewCell<TData> cell)
    {
        SelectedCell = cells.IndexOf((TCell)cell);
    }

    private void Highlight(SelectableGridViewCell<TData> cell)
    {
        highlights++;
        OnCellHighlighted(cell);
    }

    public void TriggerOnSendMessage(string message, object args)
    {
        if (OnSendMessage != null)
        {
            OnSendMessage(message, args);
        }
    }
}
