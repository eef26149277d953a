using System;

/// <summary>
/// The saved market state of one product at a trading post.
/// </summary>
[Serializable]
public class ProductInstanceData
{
    public int currentPrice;
    public int capacityUsage;
    public bool hasSpecialDeal;
    public bool hadSpecialDeal;
    public float closingPrice;
    public int previousPrice;
    public float timeBelowSpecialDeal;
    public float specialDealDuration;
    public int specialDealPrice;
    public int capacityUsageIncrementor;
    public int capacity;
}
