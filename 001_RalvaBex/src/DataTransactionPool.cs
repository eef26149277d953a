using UnityEngine;

/// <summary>
/// Transaction pool row: one "min-max" amount range per trading post, in trading post order.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataTransactionPool")]
public class DataTransactionPool : BaseDataSheetHandle
{
    public string[] transactionAmounts;

    public struct AmountRange
    {
        public int minAmount;
        public int maxAmount;
    }

    /// <summary>
    /// Parses "min-max", for example "100-500"; a missing dash or a non-number throws.
    /// </summary>
    public AmountRange AmountRangeStringToObject(string range)
    {
        string[] bounds = range.Split('-');

        return new AmountRange { minAmount = int.Parse(bounds[0]), maxAmount = int.Parse(bounds[1]) };
    }
}
