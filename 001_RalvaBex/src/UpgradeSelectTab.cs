/*
 * Shows one option-picker tab with a localized title. The option text and price follow
 * ShownOption: they are set once after the base Initialize with startIndex, then again on each
 * OptionChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using TMPro;

public class UpgradeSelectTab : OptionsPicker<PriceOption> {
    [SerializeField]
    private TextMeshProUGUI textOption;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textPrice;

    public void Initialize( string title, List<PriceOption> priceOptions, int startIndex = 0)
    {
        Initialize(priceOptions, startIndex);
        GUIUtil.SetTextLocalization(textTitle, title);
        GUIUtil.SetTextLocalization(textOption, ShownOption.text);
        textPrice.SetText(ShownOption.price.ToString());   
    }

    /// <summary>
    /// The title stays fixed; only the option text and price change.
    /// </summary>
    protected override void OptionChanged(PriceOption option, int index)
    {
        GUIUtil.SetTextLocalization(textOption, option.text);
        textPrice.SetText(option.price.ToString());
    }
}
