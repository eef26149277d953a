/*
 * Shows one help entry's localized title in a selectable scroller cell and alternates odd and even
 * backgrounds by cellIndex. Each refresh compares the cell's dataIndex with the owner's
 * SelectedCell. On a match it replays the select effect, and otherwise it resets the effect, so
 * recycled cells show the current selection. Pointer clicks are passed on to the owner.
 */
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;

public class HelpTableViewCell : SelectableTableViewCell, IPointerClickHandler
{
    #region serialized params

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private GameObject oddBackground;

    [SerializeField]
    private GameObject evenBackground;

    #endregion

    private DataHelpCategoryInformation data;

    /// <summary>
    /// Stores the entry and the owner before redrawing, because RefreshCellView reads both.
    /// </summary>
    public void SetCellData(DataHelpCategoryInformation data, HelpTableViewHandler owner)
    {
        this.data = data;
        SetOwner(owner);
        RefreshCellView();
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();
        GUIUtil.SetTextLocalization(textTitle, data.titleKey);

        if (cellIndex % 2 == 0)
        {
            oddBackground.SetActive(false);
            evenBackground.SetActive(true);
        }
        else
        {
            oddBackground.SetActive(true);
            evenBackground.SetActive(false);
        }

        if (dataIndex == owner.SelectedCell)
        {
            if (effectSelectDeselect != null)
            {
                effectSelectDeselect.ResetTweensManual();
                effectSelectDeselect.Play(true);
            }
        }
        else
        {
            if (effectSelectDeselect != null)
            {
                effectSelectDeselect.ResetTweensManual();
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignores clicks while no owner is set or while dataIndex is -1.
        if (owner != null && dataIndex != -1)
        {
            owner.OnSelectCellEvent(dataIndex);
        }
    }

    private void OnDisable()
    {
        effectSelectDeselect.ResetTweensManual();
        isSelectable = false;
    }
}
