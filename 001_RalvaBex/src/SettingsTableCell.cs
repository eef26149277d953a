/*
 * One row of the settings table. SetCellData stores the row data and runs the full setup of both
 * content sides. RefreshCellView then reapplies them as a refresh and sets the row background. For
 * the selected row it either moves selection off a category header or turns on the selection state
 * of the picker, the URL view and the slider. Selection events and per-frame Update calls are
 * passed on to the active right-side view.
 */
using EnhancedUI.EnhancedScroller;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsTableCell : SelectableTableViewCell, IPointerClickHandler
{
    [SerializeField]
    private TSEffectsGroup effectSettingsSelection;
    [SerializeField]
    private SettingsOptionPicker optionsPicker;
    [SerializeField]
    private Slider slider;

    [SerializeField]
    private SettingsContentLeft contentLeft;
    [SerializeField]
    private SettingsContentRight contentRight;

    [SerializeField]
    private GameObject oddBackground;
    [SerializeField]
    private GameObject evenBackground;
    [SerializeField]
    private GameObject colliderBackground;
    [SerializeField]
    private GameObject hoverContainer;

    private SettingsCellData cachedData;
    private Selectable selectable;

    private void Awake()
    {
        selectable = GetComponent<Selectable>();
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();

        contentLeft.Set(cachedData.GameOptionData.isCategory, cachedData.GameOptionData.nameKey);
        // Refresh pass, so views skip their one-time setup steps.
        contentRight.Set(cachedData, true);

        // Category headers get no hover, no background and no click collider; other rows alternate
        // backgrounds by cell index, with even rows using the even background.
        if(cachedData.GameOptionData.isCategory)
        {
            hoverContainer.SetActive(false);
            oddBackground.SetActive(false);
            evenBackground.SetActive(false);
            colliderBackground.SetActive(false);
        }
        else if(cellIndex % 2 == 0)
        {
            hoverContainer.SetActive(true);
            oddBackground.SetActive(false);
            evenBackground.SetActive(true);
            colliderBackground.SetActive(true);
        }else{
            hoverContainer.SetActive(true);
            oddBackground.SetActive(true);
            evenBackground.SetActive(false);
            colliderBackground.SetActive(true);
        }

        if(dataIndex == owner.SelectedCell)
        {
            if(cachedData.GameOptionData.isCategory)
            {
                // A selected header is skipped in the direction of travel: when moving up
                // (previous index higher) selection steps back one, otherwise forward one.
                // Example: previous 5 with a header selected at 4 selects 3; a header at index 0
                // selects 1.
                if(owner.PreviousCell > owner.SelectedCell && owner.SelectedCell != 0)
                {
                    owner.SelectCell(owner.SelectedCell - 1, true, false);
                }
                else if(owner.PreviousCell <= owner.SelectedCell || owner.SelectedCell == 0)
                {
                    owner.SelectCell(owner.SelectedCell + 1, true, false);
                }
            }
            else
            {
                optionsPicker.SetCustomSelectedState(true);
                contentRight.GetUrlOptionView().SetCustomSelectedState(true);

                if(effectSelectDeselect != null)
                {
                    effectSelectDeselect.ResetTweensManual();
                    effectSelectDeselect.Play(true);

                    slider.Select();
                }
            }
        }
        else
        {
            if(effectSelectDeselect != null)
            {
                effectSelectDeselect.ResetTweensManual();
                optionsPicker.SetCustomSelectedState(false);
                contentRight.GetUrlOptionView().SetCustomSelectedState(false);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are passed on only when the cell has an owner and a data index other than -1.
        if(owner != null && dataIndex != -1)
        {
            owner.OnSelectCellEvent(dataIndex);
        }
    }
    
    public void SetCellData(SettingsCellData data)
    {
        cachedData = data;

        contentLeft.Set(cachedData.GameOptionData.isCategory, cachedData.GameOptionData.nameKey);
        // First-time setup, during which views attach their listeners, so this must run before
        // RefreshCellView.
        contentRight.Set(cachedData, false);
    }

    private void Update()
    {
        contentRight.Update();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        effectSettingsSelection.Play(true);

        if(contentRight.ActiveView != null)
        {
            contentRight.ActiveView.OnSelect();
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);

        effectSettingsSelection.Play(false);

        if(contentRight.ActiveView != null)
        {
            contentRight.ActiveView.OnDeselect();
        }
    }

    private void OnDisable()
    {
        // Force Reset TSEffect because it messes up when disabling the gameobject (makes everything disappear)
        effectSettingsSelection.ResetTweensManual();

        // At when table cell is disabled, also set it unselectable so that table doesn't accidentally select it
        if(contentRight.ActiveView != null)
        {
            contentRight.ActiveView.OnDeselect();
        }

        isSelectable = false;
    }
}
