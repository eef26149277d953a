/*
 * Shows the largest products of one bound farm storage as a capped, sorted row of indicators
 * behind a total-storage indicator. SetFarmStorage moves the change and seed subscriptions to the
 * new sources, then rebuilds the row or clears it. Each change event refreshes, adds or swaps in
 * one indicator, or rebuilds the row from the storage, then re-sorts. When a crop is selected, the
 * seeds entry takes that crop's icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachmentStorageIndicatorContainer : MonoBehaviour
{
    private bool grayedOut;

    [SerializeField]
	private int indicatorCap;

	[SerializeField]
	private TotalStorageIndicator totalStorageIndicator;

	[SerializeField]
	private AttachmentStorageIndicator storageIndicatorPrefab;


    private List<AttachmentStorageIndicator> indicators = new List<AttachmentStorageIndicator>();

	private FarmStorage farmStorage;
	private SeedChoserAttachmentAction seedChoserAttachmentAction;

	public bool GrayedOut
	{
		get 
		{ 
			return grayedOut; 
		}
		set
		{
			OnGrayedOutChanged(value);
			grayedOut = value;
		}
	}

	private void Awake()
	{
		totalStorageIndicator.gameObject.SetActive(false);
	}

    private void OnGrayedOutChanged(bool newValue)
	{
        foreach (var indicator in indicators)
        {
            if(newValue)
				indicator.SetGrayedOutColor();
			else
				indicator.SetDefaultColor();
        }
	}

    public bool IsStorageBound(FarmStorage farmStorage)
    {
        return this.farmStorage == farmStorage;
    }

    public void SetFarmStorage(FarmStorage farmStorage, SeedChoserAttachmentAction seedChoserAttachmentAction)
    {
        // Old subscriptions are removed first so a rebind never leaves handlers attached to the
        // previous storage or chooser.
        if (this.farmStorage != null)
        {
            this.farmStorage.onFarmStorageChanged -= OnFarmStorageChanged;
        }
        if (this.seedChoserAttachmentAction != null)
        {
            this.seedChoserAttachmentAction.onSeedChanged -= OnSelectedSeedChanged;
        }

        this.farmStorage = farmStorage;
        this.seedChoserAttachmentAction = seedChoserAttachmentAction;
        if (this.farmStorage != null)
        {
            // The total starts at zero; its real amount comes from UpdateStorageIndicators only
            // when more than one indicator exists, otherwise from the next change event.
            totalStorageIndicator.SetData(0, this.farmStorage.GetMaxStorage());
            this.farmStorage.onFarmStorageChanged += OnFarmStorageChanged;

            UpdateStorageIndicators();
        }
        else
        {
            ClearStorageIndicators();
        }

        if (this.seedChoserAttachmentAction != null)
        {
            // The seed icon is applied before subscribing, so it is right even before any seed
            // change arrives.
            UpdateSeedUI();

            this.seedChoserAttachmentAction.onSeedChanged += OnSelectedSeedChanged;
        }
    }

    private void OnSelectedSeedChanged(FieldCropType selectedType)
    {
        UpdateSeedUI();
    }

    private void OnFarmStorageChanged(FarmStorage source, FarmStorageTypeInfo farmStorageTypeInfo)
    {
        int index = indicators.FindIndex(i => i.storageInfo.StorageType == farmStorageTypeInfo.StorageType);
        if (index >= 0)
        {
            // it already exist
            AttachmentStorageIndicator element = indicators[index];
            // The code treats the last entry as the lowest shown amount. At or above it, only this
            // entry is rebound and re-sorted; below it, another product may now outrank it, so the
            // row is rebuilt. E.g. shown 500, 300, 200 and the 300 falls to 100: 100 < 200, so
            // UpdateStorageIndicators runs.
            if (farmStorageTypeInfo.Amount >= indicators[indicators.Count - 1].storageInfo.Amount)
            {
                // its higher than the lowest highlighted indicator or its equal
                element.SetData(farmStorageTypeInfo, farmStorage.GetMaxStorage());
                SortInstances();
            }
            else
            {
                // its lower than the lowest we have, need to update our cap.
                UpdateStorageIndicators();
            }
        }
        else
        {
            // New product
            if (indicators.Count < indicatorCap)
            {
                // we have capacity! just add it
                AttachmentStorageIndicator instance = Instantiate(storageIndicatorPrefab, transform);
                instance.SetData(farmStorageTypeInfo, farmStorage.GetMaxStorage());
                indicators.Add(instance);

                SortInstances();
            }
            else
            {
                // At the cap, the last, lowest indicator is rebound to the new product only if the
                // new amount is strictly larger; a tie leaves the row as it is.
                if (farmStorageTypeInfo.Amount > indicators[indicators.Count - 1].storageInfo.Amount)
                {
                    // The last element is smaller than this, so we should swap.
                    indicators[indicators.Count - 1].SetData(farmStorageTypeInfo, farmStorage.GetMaxStorage());
                    SortInstances();
                }
            }
        }

        // Runs after every branch, so the total and the seed icon follow each change.
        totalStorageIndicator.UpdateAmount(farmStorage.GetStorageLiter());
        UpdateSeedUI();
    }

    private void SortInstances()
    {
        // Layout follows sibling order: the total indicator is first and the sorted indicators
        // follow from index 1.
        totalStorageIndicator.transform.SetSiblingIndex(0);
        indicators.Sort();
        for (int i = 0; i < indicators.Count; i++)
        {
            indicators[i].transform.SetSiblingIndex(i + 1);
        }
    }

    private void ClearStorageIndicators()
    {
        foreach (var indicator in indicators)
        {
            Destroy(indicator.gameObject);
        }
        indicators.Clear();
    }

    private void UpdateSeedUI()
    {
        // Only the Seeds entry is relabelled; with FieldCropType.None selected it keeps the icon
        // SetData gave it.
        AttachmentStorageIndicator seedIndicator = indicators.Find(i => i.storageInfo.StorageType == FarmStorageType.Seeds);
        if(seedIndicator != null && seedChoserAttachmentAction != null)
        {
            var currentSelectedType = seedChoserAttachmentAction.GetCurrentSelectedType();
			if (currentSelectedType != FieldCropType.None)
			{
                seedIndicator.OverrideImage(currentSelectedType.GetFarmStorageInfo().StorageType);
			}
        }
    }

    private void UpdateStorageIndicators()
    {
        var storages = farmStorage.GetStorages(1d);
        storages.Sort();
        // Shows at most indicatorCap products: e.g. 7 storages with a cap of 5 trims or adds
        // indicators to reach 5, and each is bound to the storage at the same sorted position.
        int wantedIndicators = storages.Count < indicatorCap ? storages.Count : indicatorCap;
        // Removes from the end, so each RemoveAt leaves the indexes still to visit unchanged.
        for (int i = indicators.Count; i > wantedIndicators; i--)
        {
            Destroy(indicators[i - 1].gameObject);
            indicators.RemoveAt(i - 1);
        }
        for (int i = indicators.Count; i < wantedIndicators; i++)
        {
            AttachmentStorageIndicator instance = Instantiate(storageIndicatorPrefab, transform);
            indicators.Add(instance);
        }
        for (int i = 0; i < indicators.Count; i++)
        {
            indicators[i].SetData(storages[i], farmStorage.GetMaxStorage());
        }

        if(indicators.Count > 1)
        {
            totalStorageIndicator.UpdateAmount(farmStorage.GetStorageLiter());
        }
    }
}
