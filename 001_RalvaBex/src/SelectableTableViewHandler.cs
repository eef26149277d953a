using UnityEngine;
using EnhancedUI.EnhancedScroller;
using TSInput;
using FENRIREX;

/// <summary>
/// A scroller table with one selected row: the primary player's up and down (left and right on a
/// horizontal scroller) move the selection with a short cooldown, and rows report clicks and
/// presses. Subclasses give the rows and set themselves as the scroller's delegate.
/// </summary>
public abstract class SelectableTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField]
    protected EnhancedScroller scroller;
    [SerializeField]
    protected SelectableTableViewCell cellPrefab;

    public float jumpToCellTime = 0.4f;

    public int SelectedCell { get; private set; }
    public int PreviousCell { get; private set; }

    private bool allowNavigation = true;
    private float inputSelectCellTimeLeft;
    private float inputSelectCellCooldown = 0.25f;

    private void Update()
    {
        // While the cooldown runs, all input is skipped.
        if (inputSelectCellTimeLeft > 0f)
        {
            inputSelectCellTimeLeft -= Time.unscaledDeltaTime;
            return;
        }
        if (!allowNavigation) return;
        if (!TSInputManager.Exists) return;

        var player = TSInputManager.Instance.GetPrimaryPlayer();
        if (player == null) return;

        float vertical = scroller.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal ? player.GetAxis("UIHorizontal") : player.GetAxis("UIVertical");

        // The 0.2 dead zone stops slight stick drift from moving the selection; it stops at the
        // first and last rows.
        int next = vertical > 0.2f ? SelectedCell - 1 : vertical < -0.2f ? SelectedCell + 1 : SelectedCell;
        if (next != SelectedCell && next >= 0 && next < GetNumberOfCells(scroller))
        {
            SelectCell(next, true, true);
        }
    }

    /// <summary>
    /// An index outside the rows is ignored, before any cooldown is set.
    /// </summary>
    public virtual void SelectCell(int newIndex, bool setInputCooldown, bool jumpToCell = false)
    {
        if (newIndex < 0 || newIndex >= GetNumberOfCells(scroller))
        {
            return;
        }
        if (setInputCooldown) inputSelectCellTimeLeft = inputSelectCellCooldown;

        PreviousCell = SelectedCell;
        SelectedCell = newIndex;

        if (jumpToCell)
        {
            JumpToCell(newIndex);
        }
        else
        {
            scroller.RefreshActiveCellViews();
        }
    }

    public virtual bool IsSelected(int dataIndex)
    {
        return SelectedCell == dataIndex;
    }

    /// <summary>
    /// Selects the first row and scrolls to it.
    /// </summary>
    public void ResetCellSelection()
    {
        SelectedCell = 0;
        PreviousCell = 0;
        SelectCell(0, false, true);
    }

    public void ResetScrollerPosition()
    {
        scroller.JumpToDataIndex(0, 0f, 0f, true, EnhancedScroller.TweenType.linear, 0f, true, true, true, null);
    }

    /// <summary>
    /// Called by a row when it is clicked.
    /// </summary>
    public void OnSelectCellEvent(int dataIndex)
    {
        SelectCell(dataIndex, false);
    }

    /// <summary>
    /// Called by a row's button when it is pressed.
    /// </summary>
    public virtual void OnPressCellEvent(int dataIndex)
    {
        SelectCell(dataIndex, false);
    }

    /// <summary>
    /// Navigation waits until the jump has ended and the rows have been refreshed, so the focus
    /// follows the new selection.
    /// </summary>
    private void JumpToCell(int dataIndex)
    {
        allowNavigation = false;
        UGUIUtil.SetSelectedGameObject(null);
        // Offsets of 0.5 and 0.5 centre the target cell in the viewport.
        scroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true, EnhancedScroller.TweenType.linear, jumpToCellTime, true, true, true, () =>
        {
            scroller.RefreshActiveCellViews();
            allowNavigation = true;
        });
    }

    /// <summary>
    /// A recycled or new row from the prefab, owned by this table; subclasses fill it.
    /// </summary>
    public virtual EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SelectableTableViewCell cellView = scroller.GetCellView(cellPrefab) as SelectableTableViewCell;
        cellView.SetOwner(this);
        return cellView;
    }

    public abstract int GetNumberOfCells(EnhancedScroller scroller);

    /// <summary>
    /// Every row is as high as the prefab; 50 without one.
    /// </summary>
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
