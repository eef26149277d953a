/*
 * Base cell whose data setter stores the value and then calls Refresh, so subclasses redraw.
 */
using UnityEngine;

public abstract class ListBasedContentCell<T> : MonoBehaviour
{
    private T _data;

    public T data
    {
        get { return _data; }
        set {
            _data = value;
            Refresh();
        }
    }

    protected abstract void Refresh();
}
