/*
 * Picker for moving liters of one storage type between two farm storages, capped by what the
 * source holds and what the target can still take.
 */
using TMPro;
using UnityEngine;

public class StorageAmountValuePicker : ValuePicker
{
    #region PRIVATE - HARDCODED COMPONENTS
    [SerializeField]
    private TextMeshProUGUI currentValueText;
    [SerializeField]
    private TextMeshProUGUI storageAmountText;
    #endregion

    #region PRIVATE - HARDCODED COMPONENTS
    public void Initialize(FarmStorage fromStorage, FarmStorage toStorage, FarmStorageType type)
    {
        // Source liters are truncated and free target liters rounded up; for example 250.7 in the
        // source and 99.2 free gives a range of 0 to 100.
        int fromStorageLiters = (int)fromStorage.GetStorageLiter(type);
        int toStorage_RemainingLiters = Mathf.CeilToInt((float)toStorage.GetStorageLitersRemaining());
        int maxValue = fromStorageLiters;
        if (maxValue > toStorage_RemainingLiters)
        {
            maxValue = toStorage_RemainingLiters;
        }

        Initialize(0, maxValue, 0);

        currentValueText.SetText(0.ToString());
        storageAmountText.SetText(fromStorageLiters.ToString());
    }

    protected override void ValueChanged(int value)
    {
        currentValueText.SetText(value.ToString());
    }
    #endregion
}
