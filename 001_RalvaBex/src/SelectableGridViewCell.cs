using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A cell of a SelectableGridViewHandler holding one item; the UI selection landing on it
/// highlights it in its grid.
/// </summary>
public abstract class SelectableGridViewCell<TData> : MonoBehaviour, ISelectHandler
{
    public TData data;

    protected Component owner;
    private Action<SelectableGridViewCell<TData>> onHighlighted;

    internal void SetOwner(Component owner, Action<SelectableGridViewCell<TData>> onHighlighted)
    {
        this.owner = owner;
        this.onHighlighted = onHighlighted;
    }

    public virtual void OnSelect(BaseEventData eventData)
    {
        onHighlighted(this);
    }

    /// <summary>
    /// Shows data; called whenever the grid gives the cell an item.
    /// </summary>
    public abstract void Refresh();
}
