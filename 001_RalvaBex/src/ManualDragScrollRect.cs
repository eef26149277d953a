using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A scroll rect that reports whether the pointer is dragging it, so the map's stick input can
/// leave it alone meanwhile.
/// </summary>
public class ManualDragScrollRect : ScrollRect
{
    public bool IsDragging { get; private set; }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        IsDragging = true;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        IsDragging = false;
    }
}
