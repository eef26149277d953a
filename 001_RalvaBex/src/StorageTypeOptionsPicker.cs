/*
 * Option picker over farm storage types that shows the enum name of the current choice, starting
 * at the first entry and writing the label itself once after Initialize.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StorageTypeOptionsPicker : OptionsPicker<FarmStorageType>
{
    #region PRIVATE - HARDCODED COMPONENTS

    [SerializeField]
    private TextMeshProUGUI selectedOptionText;
    #endregion

    #region NAVIGATION
    protected override void OptionChanged(FarmStorageType option, int index)
    {
        selectedOptionText.SetText(option.ToString());
    }
    #endregion

    #region PRIVATE - HARDCODED COMPONENTS
    public void Initialize(List<FarmStorageType> storageTypes)
    {
        Initialize(storageTypes, 0);

        selectedOptionText.SetText(ShownOption.ToString());
    }
    #endregion
}
