using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sell location row, keyed by product id: the trading posts that buy the product and their
/// capacity for it.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataSellLocation")]
public class DataSellLocation : BaseDataSheetHandle
{
    public List<TradingPostSellLocation> tradingPostSellLocations = new List<TradingPostSellLocation>();

    [System.Serializable]
    public struct Capacity
    {
        public int capacity;
        public int startAmount;
    }

    [System.Serializable]
    public class TradingPostSellLocation
    {
        public string locationName;
        public Capacity capacity;
    }

    public bool IsAvailableAtId(string tradingPostId)
    {
        return tradingPostSellLocations.Exists(l => l.locationName == tradingPostId);
    }
}
