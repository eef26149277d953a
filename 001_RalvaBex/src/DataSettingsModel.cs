/*
 * Reads key/value settings rows and returns each value as a string, a comma list, an int or a
 * float. The string getters return null for a missing key, and the numeric getters return 0.
 */
using System;
using System.Globalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataSettingsModel", fileName = "New DataSettingsModel")]
public class DataSettingsModel : BaseDataSheetModel<DataSettings>
{
	public string TryGetValueString(string key)
	{
		DataSettings ds = GetById(key);

		if (ds == null)
		{
			return null;
		}

		return ds.value;
	}

	public string[] TryGetValueStringArray(string key)
	{
		DataSettings ds = GetById(key);

		if (ds == null)
		{
			return null;
		}

		// Splits on ", " and drops empty entries, so "a, b, c" gives three items.
		return ds.value.Split(new string[]{ ", " }, StringSplitOptions.RemoveEmptyEntries);
	}

	public int TryGetValueInt(string key)
	{
		DataSettings ds = GetById(key);

		if (ds == null)
		{
			return 0;
		}

		int retval = 0;
		// Parsing with NumberStyles.Any and the invariant culture reads "1,000" as 1000. Text that
		// can't be parsed leaves retval at 0.
		int.TryParse(ds.value, NumberStyles.Any, CultureInfo.InvariantCulture, out retval);

		return retval;
	}

	public float TryGetValueFloat(string key)
	{
		DataSettings ds = GetById(key);

		if (ds == null)
		{
			return 0;
		}

		float retval = 0f;
		// The invariant culture makes "2.5" parse as 2.5 whatever the device locale; a failed
		// parse leaves 0.
		float.TryParse(ds.value, NumberStyles.Any, CultureInfo.InvariantCulture, out retval);

		return retval;
	}
}
