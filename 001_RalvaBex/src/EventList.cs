/*
 * Wraps a private List<T>; Add appends and then raises onAdd with the item, and enumeration uses
 * the inner list's enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list that tells its listeners about added items.
/// </summary>
public class EventList<T> : IEnumerable<T>
{
    public event Action<T> onAdd;
    public event Action<T> onRemove;
    public event Action onPreClear;

    private readonly List<T> items = new List<T>();

    public void Add(T item)
    {
        items.Add(item);
        // Raised after the append, so a handler that enumerates the list already sees the new
        // item.
        if (onAdd != null)
            onAdd(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
