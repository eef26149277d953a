using System;
using System.Collections.Generic;

/// <summary>
/// The saved market state of one trading post: its economy column and its products in order.
/// </summary>
[Serializable]
public class TradingPostInstanceData
{
    public int economyIndex;
    public List<ProductInstanceData> productData = new List<ProductInstanceData>();
}
