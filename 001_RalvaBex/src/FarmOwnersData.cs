using System;
using System.Collections.Generic;

/// <summary>
/// Serializable container for every farm owner's saved data.
/// </summary>
[Serializable]
public class FarmOwnersData
{
    public List<FarmOwnerData> farmers = new List<FarmOwnerData>();
}
