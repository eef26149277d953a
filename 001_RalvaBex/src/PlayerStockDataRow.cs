/*
 * Shows the player's farm storage amounts for six crops in fixed text fields. The player's
 * FarmStorage is looked up lazily on the first refresh that finds a player farm group, and is
 * cached after that.
 */
using UnityEngine;
using TMPro;

public class PlayerStockDataRow : MonoBehaviour
{
	private FarmStorage playerStorage;

	[SerializeField]
	private TextMeshProUGUI wheatAmountText;
	[SerializeField] 
	private TextMeshProUGUI barleyAmountText;
	[SerializeField] 
	private TextMeshProUGUI ryeAmountText;
	[SerializeField] 
	private TextMeshProUGUI canolaAmountText;
	[SerializeField] 
	private TextMeshProUGUI maizeAmountText;
	[SerializeField] 
	private TextMeshProUGUI grassAmountText;

	public void SetWheatAmountText(string amountText)
	{
		GUIUtil.SetText(wheatAmountText, amountText);
	}

	public void SetBarleyAmountText(string amountText)
	{
		GUIUtil.SetText(barleyAmountText, amountText);
	}

	public void SetRyeAmountText(string amountText)
	{
		GUIUtil.SetText(ryeAmountText, amountText);
	}

	public void SetCanolaAmountText(string amountText)
	{
		GUIUtil.SetText(canolaAmountText, amountText);
	}

	public void SetMaizeAmountText(string amountText)
	{
		GUIUtil.SetText(maizeAmountText, amountText);
	}

	public void SetGrassAmountText(string amountText)
	{
		GUIUtil.SetText(grassAmountText, amountText);
	}

	public void RefreshCellView()
	{
		// Nothing is drawn until both managers exist, so the texts keep whatever they showed
		// before.
		if(!SingleSceneSingleton<FarmGroupsManager>.Exists ||
			!SingleSceneSingleton<EconomyManager>.Exists)
		{
			return;
		}
		// Zeroing first means any crop without a storage entry shows 0.
		ResetAll();
		if (playerStorage != null)
		{
			var allStorages = playerStorage.GetStorages();
			for (int i = 0; i < allStorages.Count; i++)
			{
				switch (allStorages[i].StorageType)
				{
					case FarmStorageType.Wheat:
						// Amounts are truncated to whole numbers, so 12.9 shows as 12. Storage
						// types not listed are ignored, and if two storages share a type, the
						// later one wins.
						SetWheatAmountText(((int)allStorages[i].Amount).ToString());
						break;
					case FarmStorageType.Barley:
						SetBarleyAmountText(((int)allStorages[i].Amount).ToString());
						break;
					case FarmStorageType.Rye:
						SetRyeAmountText(((int)allStorages[i].Amount).ToString());
						break;
					case FarmStorageType.Canola:
						SetCanolaAmountText(((int)allStorages[i].Amount).ToString());
						break;
					// Corn storage fills the maize text.
					case FarmStorageType.Corn:
						SetMaizeAmountText(((int)allStorages[i].Amount).ToString());
						break;
					case FarmStorageType.Grass:
						SetGrassAmountText(((int)allStorages[i].Amount).ToString());
						break;
				}
			}
		}
		else
		{
			var playerFarm = FarmGroupsManager.GetPlayerFarmGroup();
			if (playerFarm != null)
			{
				// Once the storage is cached, the recursive call takes the branch above and fills
				// the texts. With no farm group yet, all texts stay at 0 and the lookup is retried
				// on the next refresh.
				playerStorage = playerFarm.GetFarmDataStorage();
				if (playerStorage != null)
				{
					RefreshCellView();
				}
			}
		}
	}

	void ResetAll()
	{
		SetWheatAmountText("0");
		SetBarleyAmountText("0");
		SetRyeAmountText("0");
		SetCanolaAmountText("0");
		SetMaizeAmountText("0");
		SetGrassAmountText("0");
	}

	private EconomyManager EconomyManager
	{
		get { return SingleSceneSingleton<EconomyManager>.Instance; }
	}

	private FarmGroupsManager FarmGroupsManager
	{
		get { return SingleSceneSingleton<FarmGroupsManager>.Instance; }
	}
}
