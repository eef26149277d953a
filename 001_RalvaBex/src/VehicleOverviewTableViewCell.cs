/*
 * Shows one row of the vehicle overview table: an icon, a colour swatch, a localized name, a
 * lifetime in hours and three currency amounts. The handler passes a VehicleOverviewViewCellData
 * to SetCellData, which caches it. RefreshCellView then draws every field from that cache,
 * alternates the background by cell index and replays the select effect when the row's data index
 * is the owner's selected cell. Clicks go back to the owner through OnSelectCellEvent.
 */
using System;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VehicleOverviewTableViewCell : SelectableTableViewCell, IPointerClickHandler {
    [SerializeField] private Image imageVehicleIcon;
    [SerializeField] private Image imageVehicleColor;

    [SerializeField] private TextMeshProUGUI textVehicleName;
    [SerializeField] private TextMeshProUGUI textLifeTime;
    [SerializeField] private TextMeshProUGUI textMaintenance;
    [SerializeField] private TextMeshProUGUI textRentalPrice;
    [SerializeField] private TextMeshProUGUI textTradeIn;
    
    [SerializeField] private IconFolderTypes iconFolderType;
    [SerializeField] private IconSizeTypes iconSizeType;

    [SerializeField] private GameObject oddBackground;
    [SerializeField] private GameObject evenBackground;

    /// <summary>
    /// Holds the last data given to SetCellData; RefreshCellView reads only from here, so it has to
    /// be set before the first refresh.
    /// </summary>
    private VehicleOverviewViewCellData cachedData;
    
    public override void RefreshCellView() {
        base.RefreshCellView();

        // Identifiers that begin with ATT load from the attachments icon folder, and all others
        // load from the vehicles folder.
        if (cachedData.identifier.StartsWith("ATT")) {
            IconResources.LoadIconToImage(imageVehicleIcon, IconFolderTypes.Attachments, IconSizeTypes.X128, cachedData.identifier);
        } else {
            IconResources.LoadIconToImage(imageVehicleIcon, IconFolderTypes.Vehicles, IconSizeTypes.X128, cachedData.identifier);
        }

        GUIUtil.SetImageColor(imageVehicleColor, cachedData.color);
        GUIUtil.SetTextLocalization(textVehicleName, cachedData.name);

        // lifeTime is multiplied by 24 and truncated, e.g. 1.5 gives 36h and 0.99 gives 23h.
        GUIUtil.SetText(textLifeTime, ((int) (cachedData.lifeTime * 24F)) + "h");
        GUIUtil.SetText(textMaintenance, UnitsUtil.CurrencyToString(cachedData.maintenance));
        GUIUtil.SetText(textRentalPrice, UnitsUtil.CurrencyToString(cachedData.rentalPrice));
        GUIUtil.SetText(textTradeIn, UnitsUtil.CurrencyToString(cachedData.tradeIn));

        // Cell indices 0, 2 and 4 show the even background, and 1, 3 and 5 show the odd one.
        if (cellIndex % 2 == 0) {
            oddBackground.SetActive(false);
            evenBackground.SetActive(true);
        } else {
            oddBackground.SetActive(true);
            evenBackground.SetActive(false);
        }

        // Selection is matched against the data index, because a cell view is reused for different
        // data rows as the list scrolls.
        if (dataIndex == owner.SelectedCell) {
            if (effectSelectDeselect != null) {
                effectSelectDeselect.ResetTweensManual();
                effectSelectDeselect.Play(true);
            }
        } else {
            effectSelectDeselect.ResetTweensManual();
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Ignored when no owner is set or the data index is -1.
        if (owner != null && dataIndex != -1) {
            owner.OnSelectCellEvent(dataIndex);
        }
    }

    private void OnDisable() {
        effectSelectDeselect.ResetTweensManual();
        isSelectable = false;
    }

    public void SetCellData(VehicleOverviewViewCellData data) {
        cachedData = data;
        Refresh();
    }
}

public class VehicleOverviewViewCellData {

    public int equipmentIndex;
    public EquipmentType type;
    public float lifeTime;
    public int maintenance;
    public int rentalPrice;
    public int tradeIn;
    public Color color;
    /// <summary>
    /// Empty defaults keep the StartsWith check in RefreshCellView from running on null for a
    /// freshly created instance.
    /// </summary>
    public string identifier = string.Empty;
    public string name = string.Empty;
}
