/*
 * Mirrors an EventList as cells instantiated under this transform, one cell per item up to
 * cellLimit. SetData unhooks the old list and destroys its cells. It then hooks the add, remove
 * and pre-clear events of the new list and builds cells for the items it already holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class ListBasedContentManager<T1, T2> : MonoBehaviour where T1 : ListBasedContentCell<T2>
{
    [SerializeField] private T1 cellPrefab;
    [SerializeField] private int cellLimit;

    private EventList<T2> data;
    private List<T1> cells = new List<T1>();

    public void SetData(EventList<T2> data)
    {
        if (this.data != null) {
            this.data.onAdd -= OnItemAdded;
            this.data.onRemove -= OnItemRemoved;
            this.data.onPreClear -= OnPreClear;
            ClearCells();
        }

        
        this.data = data;
        if (this.data != null) {
            this.data.onAdd += OnItemAdded;
            this.data.onRemove += OnItemRemoved;
            this.data.onPreClear += OnPreClear;
            InstantiateCells();
        }
    }

    protected void OnItemAdded(T2 item)
    {
        AddCell(item);
    }

    protected void OnItemRemoved(T2 item)
    {
        RemoveCell(item);
    }

    protected void OnPreClear()
    {
        ClearCells();
    }

    private void ClearCells()
    {
        foreach (var cell in cells) {
            Destroy(cell.gameObject);
        }
        cells.Clear();
    }

    private void RemoveCell(T2 itemData)
    {
        // Matches on the cell data with Equals, so with duplicate items only the first matching
        // cell is removed.
        T1 cell = cells.Find(i => i.data.Equals(itemData));
        if (cell == null) {
            return;
        }


        Destroy(cell.gameObject);
        cells.Remove(cell);
    }

    private void InstantiateCells()
    {
        foreach (var itemData in data) {
            AddCell(itemData);
        }
    }

    private void AddCell(T2 itemData)
    {
        // Items added while the limit is reached get no cell, and removing another item does not
        // create one for them later.
        if (cells.Count >= cellLimit) {
            return;
        }

        T1 cell = Instantiate(cellPrefab, transform);
        cell.data = itemData;

        cells.Add(cell);
    }
}
