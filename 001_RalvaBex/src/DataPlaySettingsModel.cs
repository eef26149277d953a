/*
 * Looks up the time scale, plant growth speed and field stats speed multipliers for a play
 * settings level id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataPlaySettingsModel", fileName = "New DataPlaySettingsModel")]
public class DataPlaySettingsModel : BaseDataSheetModel<DataPlaySettings>
{
	public float GetGametimeScaleById(string identifier)
	{
		DataPlaySettings dataPlaySettings = GetById(identifier);

		// An unknown id gives 1.0, which leaves the affected speed unscaled. Each getter here uses
		// the same fallback.
		if (dataPlaySettings == null)
		{
			return 1.0f;
		}

		return dataPlaySettings.timeScale;
	}

	public float GetCropGrowthSpeedById(string identifier)
	{
		DataPlaySettings dataPlaySettings = GetById(identifier);

		if (dataPlaySettings == null)
		{
			return 1.0f;
		}

		return dataPlaySettings.plantGrowthSpeed;
	}

	public float GetFieldStatsSpeedById(string identifier)
	{
		DataPlaySettings dataPlaySettings = GetById(identifier);

		if (dataPlaySettings == null)
		{
			return 1.0f;
		}

		return dataPlaySettings.fieldStatsSpeed;
	}
}
