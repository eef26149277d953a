/*
 * Holds the economy state that EconomyManager writes on save and reads back on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EconomyData
{
    public bool isOpened;
    public string saleItem;
    public List<TradingPostInstanceData> tradingPostData;
    public List<string> productNames;
    public long lastUpdateTime;
}
