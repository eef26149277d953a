/*
 * Holds the player's goods as one ProductInstance per economy product name. It also moves sold
 * amounts out of the player's stock and into a trading post's pending capacity increase.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerStock
{
	public List<ProductInstance> stock;
	public string storageName = "Stock";

	public PlayerStock(int startAmounts)
	{
		stock = new List<ProductInstance>();

		// Needs the EconomyManager instance, and the list follows the order of its product names.
		for (int i = 0; i < EconomyManager.GetProductNames().Count; i++)
		{
			ProductInstance insta = 
				new ProductInstance(new DataProduct(EconomyManager.GetProductNames()[i], 0, int.MaxValue, startAmounts, 0, 0, 0, 0));
			stock.Add(insta);
		}
	}

	public void UpdateStock(string productId, int newAmount)
	{
		for (int i = 0; i < stock.Count; i++)
		{
			if (stock[i].data.productName == productId)
			{
				// Only the first entry with a matching name is updated; unknown names are ignored.
				stock[i].capacityUsage = newAmount;
				break;
			}
		}
	}

	public void SellProduct(ProductInstance product, int amount, TradingPostInstance tradingPost)
	{
		for (int i = 0; i < stock.Count; i++)
		{
			if (stock[i].data.productName == product.data.productName)
			{
				stock[i].capacityUsage -= amount;
				break;
			}
		}

		// The post side is matched by identifier, not by name, and the amount is only queued in
		// capacityUsageIncrementor; the post's simulation later adds it to capacityUsage in steps
		// of a tenth.
		for (int i = 0; i < tradingPost.productInstances.Count; i++)
		{
			if (tradingPost.productInstances[i].data.identifier == product.data.identifier)
			{
				tradingPost.productInstances[i].capacityUsageIncrementor += amount;
				break;
			}
		}
	}

	public List<ProductInstance> GetProducts()
	{
		return stock;
	}

	private EconomyManager EconomyManager
	{
		get { return SingleSceneSingleton<EconomyManager>.Instance; }
	}
}
