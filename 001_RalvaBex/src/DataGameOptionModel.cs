using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataGameOptionModel", fileName = "New DataGameOptionModel")]
public class DataGameOptionModel : BaseDataSheetModel<DataGameOption>
{
	/// <summary>
	/// Keeps the table order, and only includes options whose category matches and that list the
	/// running platform.
	/// </summary>
	public List<DataGameOption> GetSettingsForType(SettingsViewType type)
	{
		List<DataGameOption> items = new List<DataGameOption>();

		for (int i = 0; i < data.Count; i++)
		{
			//Show settings item based on current platform
			if (data[i].Category == type && CanShowOptionForCurrentPlatform(data[i]))
			{
				items.Add(data[i]);
			}
		}

		return items;
	}

	/// <summary>
	/// An option is shown if any listed platform matches. The PS4 Pro accepts either of its HD or
	/// 4K entries. An empty list hides the option on every platform.
	/// </summary>
	private bool CanShowOptionForCurrentPlatform(DataGameOption option)
	{
		// Get all platform types for which this option should be shown
		for (int i = 0; i < option.ShowInPlatforms.Length; i++)
		{
			SettingsPlatformType item = option.ShowInPlatforms[i];
			// PC
			if (PlatformUtil.IsPC && item == SettingsPlatformType.PC)
			{
				return true;
			}
			// PS4 Pro
			if (PlatformUtil.IsPS4Pro)
			{
				if (item == SettingsPlatformType.PS4ProHD ||
					item == SettingsPlatformType.PS4Pro4K)
				{
					return true;
				}
			}
			// PS4
			if (PlatformUtil.IsPS4 && item == SettingsPlatformType.PS4)
			{
				return true;
			}
			// Xbox One X
			if (PlatformUtil.IsXboxOneX && item == SettingsPlatformType.XBOX_X)
			{
				return true;
			}
			// Xbox One S
			if (PlatformUtil.IsXboxOneS && item == SettingsPlatformType.XBOX_S)
			{
				return true;
			}
			// Xbox One
			if (PlatformUtil.IsXboxOne && item == SettingsPlatformType.XBOX)
			{
				return true;
			}
		}
		return false;
	}
}
