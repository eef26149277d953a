/*
 * Answers whether a product can be sold at a trading post and with what capacity, using rows keyed
 * by product id that list their trading post locations.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataSellLocationModel", fileName = "New DataSellLocationModel")]
public class DataSellLocationModel : BaseDataSheetModel<DataSellLocation>
{
	public bool IsProductAvailableAtTradingPost(string productId, string tradingPostId)
	{
		DataSellLocation productLocation = GetById(productId);

		if (productLocation == null)
		{
			return false;
		}

		return productLocation.IsAvailableAtId(tradingPostId);
	}

	/// <summary>
	/// Returns the capacity of the first location whose name equals tradingPostId, compared
	/// case-sensitively. When either the product or the post isn't found, returns a newly
	/// constructed Capacity.
	/// </summary>
	public DataSellLocation.Capacity GetCapacity(string productId, string tradingPostId)
	{
		DataSellLocation productLocation = GetById(productId);

		if (productLocation == null)
		{
			return new DataSellLocation.Capacity();
		}

		for (int i = 0; i < productLocation.tradingPostSellLocations.Count; i++)
		{
			if (productLocation.tradingPostSellLocations[i].locationName == tradingPostId)
			{
				return productLocation.tradingPostSellLocations[i].capacity;
			}
		}

		return new DataSellLocation.Capacity();
	}
}
