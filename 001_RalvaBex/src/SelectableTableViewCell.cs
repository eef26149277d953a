using UnityEngine;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;
using FENRIREX;

/// <summary>
/// A row of a SelectableTableViewHandler: a refresh gives its button the UI focus when it is the
/// selected row; selection plays its effect forward, deselection backward.
/// </summary>
public abstract class SelectableTableViewCell : EnhancedScrollerCellView, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    protected TSEffectsGroup effectSelectDeselect;
    [SerializeField]
    private GameObject even;
    [SerializeField]
    private GameObject odd;
    [SerializeField]
    private UnityEngine.UI.Button button;

    protected SelectableTableViewHandler owner;

    /// <summary>
    /// A row in use by the scroller; subclasses clear it when the row is disabled, so a pooled row
    /// never takes the focus.
    /// </summary>
    protected bool isSelectable;

    public void SetOwner(SelectableTableViewHandler owner)
    {
        this.owner = owner;
    }

    public virtual void OnSelect(BaseEventData eventData)
    {
        if (effectSelectDeselect != null)
        {
            // The tweens are reset before playing forward so a row reselected mid-tween starts
            // from its rest state.
            effectSelectDeselect.ResetTweensManual();
            effectSelectDeselect.Play(true);
        }
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        if (effectSelectDeselect != null)
        {
            effectSelectDeselect.Play(false);
        }
    }

    public override void RefreshCellView()
    {
        isSelectable = true;
        CheckSelection();
        Refresh();
    }

    /// <summary>
    /// Rows alternate by dataIndex when both styles are set: row 0 gets the even one.
    /// </summary>
    public virtual void Refresh()
    {
        if (even != null && odd != null)
        {
            bool isEven = dataIndex % 2 == 0;
            even.SetActive(isEven);
            odd.SetActive(!isEven);
        }
    }

    protected virtual void CheckSelection()
    {
        if (owner != null && button != null && isSelectable && owner.IsSelected(dataIndex))
        {
            UGUIUtil.SetSelectedGameObject(button.gameObject);
        }
    }

    /// <summary>
    /// Called by the row's button.
    /// </summary>
    public virtual void OnPressCell()
    {
        owner.OnPressCellEvent(dataIndex);
    }
}
