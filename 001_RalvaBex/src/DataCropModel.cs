/*
 * Reads crop rows by list index and scales their growth-stage timings by the plant growth speed
 * chosen in play settings. When no setting applies, the scale falls back to 1.
 */
using ZENTAVIO;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataCropModel", fileName = "New DataCropModel")]
public class DataCropModel : BaseDataSheetModel<DataCrop>
{
	/// <summary>
	/// Holds the array that GetStages most recently returned; each call replaces it with a new
	/// array.
	/// </summary>
	int[] multipliedStages;

	/// <summary>
	/// A stageIndex outside 0-3 leaves stage at 0. The product is truncated, so a stage_2 of 120 at
	/// a 0.5 multiplier gives 60.
	/// </summary>
	public int GetStageById(int cropIndex, int stageIndex)
	{
		DataCrop crop = GetByIndex(cropIndex);

		int stage = 0;

		switch(stageIndex)
		{
		case 0:
			stage = crop.stage_0;
			break;
		case 1:
			stage = crop.stage_1;
			break;
		case 2:
			stage = crop.stage_2;
			break;
		case 3:
			stage = crop.stage_3;
			break;
		}

		float speedMult = GetCropGrowthMultiplier();

		return (int)(speedMult * (float)stage);
	}

	public int[] GetStages(int cropIndex)
	{
		DataCrop crop = GetByIndex(cropIndex);

		if (crop == null)
		{
			Debug.LogError("DataCropModel::GetStages() No crop exists for index: " + cropIndex);
			// Returns four zeros instead of null, so callers can still index four stages.
			return new int[4];
		}

		float speedMult = GetCropGrowthMultiplier();

		multipliedStages = new int[crop.stages.Length];

		for (int i = 0; i < multipliedStages.Length; i++)
		{
			multipliedStages[i] = (int)(crop.stages[i] * speedMult);
		}

		return multipliedStages;
	}

	public float GetSqrMeter(int cropIndex)
	{
		DataCrop crop = GetByIndex(cropIndex);

		return crop.per_sqr_meter;
	}

	/// <summary>
	/// Returns null for a negative or past-end index instead of throwing.
	/// </summary>
	public DataCrop GetByIndex(int index)
	{
		if (index < 0 || index >= data.Count)
		{
			return null;
		}

		return data[index];
	}

	public int GetCropsCount()
	{
		return data.Count;
	}

	public float GetHarvestableTime(int cropIndex)
	{
		DataCrop crop = GetByIndex(cropIndex);

		if (crop == null)
		{
			return 0;
		}

		float speedMult = GetCropGrowthMultiplier();

		// The harvest window is the gap between the last two stages. For example, stage_2 of 100
		// and stage_3 of 160 at a 2x multiplier give 120.
		int harvestableGameTime = crop.stage_3 - crop.stage_2;

		return speedMult * harvestableGameTime;
	}

	/// <summary>
	/// Gives 1 when the PlaySettingsManager singleton doesn't exist or its level id is empty.
	/// GetCropGrowthSpeedById also returns 1 for an id it can't find.
	/// </summary>
	private float GetCropGrowthMultiplier()
	{
		// Check if PlaySettingsManager has been loaded...
		if (SingleSceneSingleton<PlaySettingsManager>.Exists)
		{
			// Check to see if there is an id for the crop growth, if so, use that...
			string cropGrowthMultId = PlaySettingsManager.Instance.PlantGrowthSpeedLevel;
			if (!string.IsNullOrEmpty(cropGrowthMultId))
			{
				return DataSheet.PlaySettingsModel.GetCropGrowthSpeedById(cropGrowthMultId);
			}
		}

		// ...if not, return straight-forward 1x mult.
		return 1;
	}

	public float GetUnitsPerSquareMeter(int cropIndex)
	{
		DataCrop dataCrop = GetByIndex(cropIndex);
		if (dataCrop == null)
		{
			return 0;
		}

		return dataCrop.per_sqr_meter;
	}

	public double GetLiterPerCropUnit(int cropIndex)
	{
		DataCrop dataCrop = GetByIndex(cropIndex);
		if (dataCrop == null)
		{
			return 0;
		}

		return dataCrop.produce_0_liters_per_crop;
	}
}
