using System;
using System.Collections.Generic;

/// <summary>
/// Serializable container for every farm's saved data.
/// </summary>
[Serializable]
public class FarmGroupsData
{
    public List<FarmGroupData> farmGroups = new List<FarmGroupData>();
}
