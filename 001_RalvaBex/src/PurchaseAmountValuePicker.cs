/*
 * Sets up a purchase amount picker for one supply kind, showing the kind's storage capacity and
 * limiting the choice to that capacity or the purchase cap, whichever is smaller.
 */
using TMPro;
using UnityEngine;

public class PurchaseAmountValuePicker : ValuePicker
{
    #region PRIVATE - HARDCODED COMPONENTS

    [SerializeField]
    private TextMeshProUGUI currentValueText;
    [SerializeField]
    private TextMeshProUGUI storageAmountText;

    #endregion

    #region PRIVATE - HARDCODED COMPONENTS
    public void Initialize(SuppliesType suppliesType, SuppliesData suppliesData, int maxPurchaseAmount)
    {
        int minValue = 0, supplyFullAmount = 0;
        // Supply kinds without a case keep a capacity of zero, giving a range of 0 to 0.
        switch (suppliesType)
        {
            case SuppliesType.Fertilizer:
                supplyFullAmount = suppliesData.maxFertilizer;
                break;
            case SuppliesType.Insecticide:
                supplyFullAmount = suppliesData.maxPesticides;
                break;
            case SuppliesType.Seeds:
                supplyFullAmount = suppliesData.maxSeeds;
                break;
            case SuppliesType.Feed:
                supplyFullAmount = suppliesData.maxAnimalFood;
                break;
        }

        currentValueText.SetText(minValue.ToString());
        storageAmountText.SetText(supplyFullAmount.ToString());

        // Example: capacity 500 and purchase cap 120 show 500 as storage but allow 0 to 120.
        if (maxPurchaseAmount < supplyFullAmount)
        {
            supplyFullAmount = maxPurchaseAmount;
        }
        
        // The text is set beforehand because the base only reports a change when the value
        // differs, so re-initializing at zero raises no ValueChanged.
        Initialize(minValue, supplyFullAmount, minValue);
    }

    protected override void ValueChanged(int value)
    {
        currentValueText.SetText(value.ToString());
    }
    #endregion
}
