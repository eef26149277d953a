/*
 * Color picker that moves a highlight from the previously chosen option to each newly chosen one,
 * starting with the option at startIndex.
 */
using System.Collections.Generic;

public class ColorOptionPicker : OptionsPicker<ColorOption>
{
    private ColorOption lastOption;

    public void Initialize(List<ColorOption> options, int startIndex = 0) {
        lastOption = options[startIndex];
        lastOption.HighLight();
        
        base.Initialize(options);
    }

    protected override void OptionChanged(ColorOption option, int index) {
        lastOption.UnHighlight();
        option.HighLight();
        lastOption = option;
    }
}
