using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Worker view cell.
/// </summary>
public class WorkersViewCell : EnhancedScrollerCellView {
    /// <summary>
    /// One row of the workers' job list: worker, field, equipment icons, salary, remaining time and
    /// progress.
    /// </summary>
    [SerializeField] private TextMeshProUGUI workerNameText = null;
    [SerializeField] private TextMeshProUGUI plotNameText = null;
    [SerializeField] private Image[] equipmentImages = null;
    [SerializeField] private TextMeshProUGUI labourCostText = null;
    [SerializeField] private TextMeshProUGUI timeToCompleteText = null;
    [SerializeField] private Image progressionImage = null;
    
    [SerializeField] private GameObject oddBackground;
    [SerializeField] private GameObject evenBackground;
    
    private FarmWorkerProgressionViewData cachedData;
    
    /// <summary>
    /// Sets the worker name text.
    /// </summary>
    private void SetWorkerNameText(string textKey) {
        GUIUtil.SetTextLocalization(workerNameText, textKey);
    }

    /// <summary>
    /// Sets the plot name text.
    /// </summary>
    private void SetPlotNameText(string identifier) {
        // Throws if the field identifier is not in the field sheet, because GetById is used
        // without a null check.
        var id = DataSheet.FieldModel.GetById(identifier).nameKey;
        GUIUtil.SetTextLocalization(plotNameText, id);
    }

    /// <summary>
    /// Sets the equipment image.
    /// </summary>
    /// <param name="identifiers"></param>
    private void SetEquipmentImages(string[] identifiers) {
        
        // Only as many icons as both arrays allow are set; spare image slots are hidden, because
        // cells are reused.
        for (int i = 0; i < equipmentImages.Length && i < identifiers.Length; i++)
        {
            equipmentImages[i].enabled = true;
            // Identifiers starting with "ATT" are attachments, and every other identifier is
            // treated as a vehicle.
            if (identifiers[i].StartsWith("ATT")) {
                IconResources.LoadIconToImage(equipmentImages[i], IconFolderTypes.Attachments, IconSizeTypes.X128, identifiers[i]);
            } else {
                IconResources.LoadIconToImage(equipmentImages[i], IconFolderTypes.Vehicles, IconSizeTypes.X128, identifiers[i]);
            }
        }
        for (int i = identifiers.Length; i < equipmentImages.Length; i++)
        {
            equipmentImages[i].enabled = false;
        }
    }

    /// <summary>
    /// Sets the labour cost text.
    /// </summary>
    /// <param name="cost"></param>
    private void SetLabourCostText(int cost) {
         GUIUtil.SetTextLocalization(labourCostText, UnitsUtil.CurrencyToString(cost));
    }

    /// <summary>
    /// Sets the time to complete text.
    /// </summary>
    /// <param name="time"></param>
    private void SetTimeToCompleteText(double time) {
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);
        // Only hours and minutes are shown, so any whole days are dropped; 90061 seconds (1 day, 1
        // h, 1 min, 1 s) shows "01:01".
        string timeString = string.Format("{0:D2}:{1:D2}", timeSpan.Hours, timeSpan.Minutes);

        GUIUtil.SetTextLocalization(timeToCompleteText, timeString);
    }

    /// <summary>
    /// Sets the progression image progress.
    /// </summary>
    /// <param name="percentage"></param>
    private void SetProgressionImageProgress(float percentage) {
        // fillAmount is clamped by Unity to 0..1, so the value must be a fraction, not 0..100.
        progressionImage.fillAmount = percentage;
    }

    public override void RefreshCellView() {
        base.RefreshCellView();
        
        SetWorkerNameText(cachedData.workerKey);
        SetPlotNameText(cachedData.fieldIdentifier);
        SetEquipmentImages(cachedData.equipmentIdentifiers);
        SetLabourCostText(cachedData.workerSalary);
        SetTimeToCompleteText(cachedData.remaingTimeToComplete);
        SetProgressionImageProgress(cachedData.timeProcessPrecantage);

        // Row striping uses cellIndex, matching the equipment table.
        if (cellIndex % 2 == 0) {
            oddBackground.SetActive(false);
            evenBackground.SetActive(true);
        } else {
            oddBackground.SetActive(true);
            evenBackground.SetActive(false);
        }
    }

    public void SetCellData(FarmWorkerProgressionViewData data) {
        cachedData = data;
        // Setting data redraws at once, and GetCellView then redraws a second time.
        RefreshCellView();
    }
}
