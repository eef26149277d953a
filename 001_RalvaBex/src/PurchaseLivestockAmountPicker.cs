/*
 * Livestock count picker that labels its value against the upper bound, for example 3/10; the
 * label is set after Initialize since an unchanged value raises no ValueChanged.
 */
using TMPro;
using UnityEngine;

public class PurchaseLivestockAmountPicker : ValuePicker
{
    #region PRIVATE - HARDCODED COMPONENTS

    [SerializeField]
    private TextMeshProUGUI currentValueText;
    #endregion

    #region PRIVATE - HARDCODED COMPONENTS
    public void Initialize(int minValue, int maxValue)
    {
        Initialize(minValue, maxValue, minValue);

        currentValueText.SetText(minValue + "/" + maxValue);
    }

    protected override void ValueChanged(int value)
    {
        currentValueText.SetText(value + "/" + maxValue);
    }
    #endregion
}
