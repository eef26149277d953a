/*
 * Color picker for an upgrade. Initialize destroys the previous ColorOption instances, creates one
 * from the prefab for each ColorPrice, and hands the list to the base OptionsPicker. Clicking an
 * option sets ShownOption. OptionChanged then moves the highlight from the last selected option
 * and shows the new price.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

using TMPro;

public class UpgradeSelectOptions : OptionsPicker<ColorOption> {
    [SerializeField]
    private ColorOption colorOptionPrefab;
    [SerializeField]
    private Transform optionParent;
    [SerializeField]
    private TextMeshProUGUI textPrice;

    private List<ColorOption> colorOptions = new List<ColorOption>();
    private ColorOption lastSelected;
    private int selectedOptionIndex = 0;

    public void Initialize(List<ColorPrice> colorPrices, int startIndex = 0)
    {
        // Remove previous objects
        foreach (ColorOption option in colorOptions)
        {
            // Unsubscribing before destroying keeps the old instances from calling back into this
            // picker.
            option.onButtonClick -= OnColorOptionPressed;
            Destroy(option.gameObject);
        }
        colorOptions.Clear();

        foreach (ColorPrice colorPrice in colorPrices)
        {
            ColorOption colorOption = Instantiate(colorOptionPrefab, optionParent, false) as ColorOption;
            colorOption.ColorPrice = colorPrice;
            colorOption.onButtonClick += OnColorOptionPressed;
            colorOptions.Add(colorOption);
        }

        //Initialize options clicking
        Initialize(colorOptions, 0);
        // The first option starts as the highlighted one, and its price is shown.
        lastSelected = colorOptions[0];
        textPrice.SetText(lastSelected.ColorPrice.price.ToString());
    }

    private void OnEnable()
    {
        // Restores the highlight each time the picker is shown again.
        lastSelected.HighLight();
    }
    
    private void OnColorOptionPressed(ColorOption source)
    {
        ShownOption = source;
    }

    protected override void OptionChanged(ColorOption option, int index)
    {
        // Selecting the option that is already highlighted changes nothing.
        if(option != lastSelected)
        {
            lastSelected.UnHighlight();
            option.HighLight();
            lastSelected = option;
            textPrice.SetText(option.ColorPrice.price.ToString());
        }
    }
}
