/*
 * Simulates the market of one trading post across its products. Simulate first runs timed
 * transactions, each of which randomly raises or lowers one product's stock and reprices it from
 * the fill level. It then advances special deals, which start once a product stays below a fill
 * threshold for long enough and end after a set duration. The post also holds its EconomyManager
 * and the MarketDataRow showing it, handles direct sales by the player, and saves or restores
 * product state by list position.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TradingPostInstance
{
	public int economyIndex;
	public DataTradingPost data;
	public List<ProductInstance> productInstances = new List<ProductInstance>();

	private float currentTransactionTime;

	private float momentOfTransaction;

	private bool didTransaction;

	private EconomyManager economy;

	private MarketDataRow view;

	/// <summary>
	/// Each product gets the deal handler and this post as owner before the first transaction
	/// moment is drawn.
	/// </summary>
	public TradingPostInstance(DataTradingPost tradingPost, List<DataProduct> availableProducts)
	{
		data = tradingPost;

		for (int i = 0; i < availableProducts.Count; i++)
		{
			ProductInstance instance = new ProductInstance(availableProducts[i]);
			instance.SpecialDealHandler += HandleSpecialDeal;
			productInstances.Add(instance);
		}

		InitializeProducts();

		RandomizeNewTransactionMoment();
	}

	private void HandleSpecialDeal(ProductInstance product)
	{
		Debug.Log("Special Deal for: " + product.data.productName + " at: " + data.detailsKey);

		// economy must be set through SetEconomy before any deal starts, and the notification is
		// shown only while the economy is open.
		if (economy.isOpened)
		{
			string productNameFormatted = TSLocalization.GetTranslation(product.data.productName, false, true);
			string tradingPostNameFormatted = TSLocalization.GetTranslation(data.detailsKey, false, true);
			NotificationData notificationData = new NotificationData()
			{
				titleKey = TSLocalization.GetTranslation("specialdeal_title", false, true),
				messageKey = TSLocalization.GetTranslation("specialdeal_message", false, true),
				messageData = new string[] { productNameFormatted, tradingPostNameFormatted },
				timeoutAutomaticallyAfterSeconds = 5f
			};
			NotificationsManager.ShowNotification(notificationData);
		}
	}

	private void InitializeProducts()
	{
		for (int i = 0; i < productInstances.Count; i++)
		{
			productInstances[i].SetOwner(this);
		}
	}

	public void Simulate(float deltaTime)
	{
		HandleTransactions(deltaTime);
		HandleSpecialDeals(deltaTime);
	}

	public void SetEconomy(EconomyManager economy)
	{
		this.economy = economy;
	}

	public EconomyManager GetEconomy()
	{
		return economy;
	}

	public void SetView(MarketDataRow view)
	{
		this.view = view;
	}

	public MarketDataRow GetView()
	{
		return view;
	}

	public bool isOpened()
	{
		// Both bounds are inclusive hours, so opening 8 and closing 18 counts 18:59 as open.
		return TimeManager.DateTime.Hour >= data.GetOpeningTime() && TimeManager.DateTime.Hour <= data.GetClosingTime();
	}

	private void HandleSpecialDeals(float deltaTime)
	{
		for (int i = 0; i < productInstances.Count; i++)
		{
			// The threshold comes from a percentage: 20 with capacity 1000 means fewer than 200
			// units.
			float capacityLimit = (data.specialDealTriggerPercentage / 100f);
			if (!productInstances[i].hasSpecialDeal && productInstances[i].capacityUsage < productInstances[i].capacity * capacityLimit)
			{
				productInstances[i].timeBelowSpecialDeal += deltaTime;
				
				if (productInstances[i].timeBelowSpecialDeal >= data.timeBeforeSpecialDealActivation)
				{
					// Order matters: specialDealDuration becomes positive and specialDealPrice is
					// set before currentPrice is assigned, so the setter stores the deal price
					// rather than the computed value. The deal price is drawn from maxLiterPrice
					// up to, but not including, maxSalePrice.
					productInstances[i].specialDealDuration += deltaTime;
					productInstances[i].specialDealPrice = UnityEngine.Random.Range(productInstances[i].data.maxLiterPrice, productInstances[i].data.maxSalePrice);
					productInstances[i].hasSpecialDeal = true;
					productInstances[i].capacityUsage = 0;
					productInstances[i].currentPrice = CalculateProductValue(productInstances[i]);
				}
			}
			else if (productInstances[i].hasSpecialDeal)
			{
				productInstances[i].specialDealDuration += deltaTime;
				if (productInstances[i].specialDealDuration > data.specialDealDuration)
				{
					productInstances[i].timeBelowSpecialDeal = 0f;
					productInstances[i].specialDealDuration = 0f;
					productInstances[i].hasSpecialDeal = false;
					// When a deal expires, stock is refilled to between 90% of capacity and one
					// unit below capacity, so 900 to 999 of 1000. With the duration back at zero,
					// the price is then recomputed near the minimum.
					productInstances[i].capacityUsage = UnityEngine.Random.Range((int)(productInstances[i].capacity * 0.9f), productInstances[i].capacity);
					productInstances[i].currentPrice = CalculateProductValue(productInstances[i]);
				}
			}
			else
			{
				// Stock above the threshold resets the timer, so the time spent below it must be
				// continuous.
				productInstances[i].timeBelowSpecialDeal = 0f;
				productInstances[i].specialDealDuration = 0f;
				productInstances[i].hasSpecialDeal = false;
			}
		}
	}

	/// <summary>
	/// Each period of tradingFrequency seconds gets one transaction at a random moment, and a long
	/// step catches up on every period that has elapsed.
	/// </summary>
	private void HandleTransactions(float deltaTime)
	{
		currentTransactionTime += deltaTime;
		int repetitions = (int)(currentTransactionTime / data.tradingFrequency);
		float rest = currentTransactionTime % data.tradingFrequency;

		// The period ended before its random moment was reached, so one transaction runs per whole
		// period elapsed. With frequency 10 and 25 seconds, 2 transactions run and the 5-second
		// remainder carries over.
		if (!didTransaction && currentTransactionTime > data.tradingFrequency)
		{
			for (int i = 0; i < repetitions; i++)
			{
				CapacityUsageIncrementation();
				PerformTransaction();
			}
			currentTransactionTime = rest;
			didTransaction = false;
			RandomizeNewTransactionMoment();
		}
		else if (!didTransaction && currentTransactionTime > momentOfTransaction)
		{
			CapacityUsageIncrementation();
			PerformTransaction();
		}
		else if (didTransaction && currentTransactionTime > data.tradingFrequency)
		{
			if (repetitions > 1)
			{
				for (int i = 0; i < repetitions - 1; i++)
				{
					CapacityUsageIncrementation();
					PerformTransaction();
				}
			}

			currentTransactionTime = rest;
			didTransaction = false;
			RandomizeNewTransactionMoment();
		}
	}

	/// <summary>
	/// Performs transaction on a random product.
	/// </summary>
	private void PerformTransaction()
	{
		if (productInstances.Count > 0)
		{
			int randomIndex = Random.Range(0, productInstances.Count);

			// didTransaction is set even when the chosen product has a special deal and is
			// skipped, so that draw uses up the transaction.
			didTransaction = true;
			if (productInstances[randomIndex].hasSpecialDeal)
			{
				return;
			}

			GenerateTransaction(productInstances[randomIndex]);
			productInstances[randomIndex].currentPrice = CalculateProductValue(productInstances[randomIndex]);
		}
	}

	private void CapacityUsageIncrementation()
	{
		for (int i = 0; i < productInstances.Count; i++)
		{
			var incrementor = productInstances[i].capacityUsageIncrementor;
			// Each pass moves a tenth of the pending increment into stock, so 100 adds 10 and
			// leaves 90. Once a tenth rounds to zero (4 gives 0.4), the remainder stays pending.
			// The full step is deducted even when capacityUsage clamps it.
			if (incrementor * Mathf.RoundToInt(incrementor * 0.1f) != 0)
			{
				productInstances[i].capacityUsage += Mathf.RoundToInt(incrementor * 0.1f);
				productInstances[i].capacityUsageIncrementor -= Mathf.RoundToInt(incrementor * 0.1f);
				productInstances[i].currentPrice = CalculateProductValue(productInstances[i]);
			}
		}
	}
	
	public int CalculateProductValue(ProductInstance product)
	{
		// Uses the same linear formula as the ProductInstance constructor: full stock gives
		// minLiterPrice and empty stock gives maxLiterPrice.
		int priceDiff = product.data.maxLiterPrice - product.data.minLiterPrice;
		int priceToAdd = Mathf.RoundToInt(priceDiff * (1f - product.GetCapacityUsagePercentage()));
		int newPrice = product.data.minLiterPrice + priceToAdd;
		return newPrice;
	}

	private void RandomizeNewTransactionMoment()
	{
		momentOfTransaction = Random.Range(0f, data.tradingFrequency);
	}

	/// <summary>
	/// Performs a new transaction - buy or sell - on 1 product.
	/// </summary>
	private void GenerateTransaction(ProductInstance product)
	{
		float currentPercentage = product.GetCapacityUsagePercentage();
		float random = Random.Range(0f, 1f);
		int transactionAmount = GenerateTransactionAmount();
		// The fuller the stock, the less likely an increase. At 80% usage, only a draw of 0.8 or
		// more, about one time in five, adds stock; otherwise stock is removed.
		bool sell = random >= currentPercentage ? true : false;

		if (sell)
		{
			product.capacityUsage += transactionAmount;
		}
		else
		{
			product.capacityUsage -= transactionAmount;
		}
	}

	/// <summary>
	/// Generate an amount for the transaction based on the 'TransactionPool'.
	/// </summary>
	private int GenerateTransactionAmount()
	{
		// Picks one of eleven pool ids from TR_0 to TR_100 in steps of 10, then reads that pool's
		// amount range at this post's economyIndex.
		int percentage = Random.Range(0, 11);
		string id = "TR_" + (percentage * 10);
		var transactionPool = DataSheet.TransactionPoolModel.GetById(id);
		var transactionAmounts = transactionPool.AmountRangeStringToObject(transactionPool.transactionAmounts[economyIndex]);
		int amount = Random.Range(transactionAmounts.minAmount, transactionAmounts.maxAmount);

		return amount;
	}

	public TradingPostInstanceData GetInstanceData()
	{
		TradingPostInstanceData tradingPostData = new TradingPostInstanceData();
		tradingPostData.economyIndex = economyIndex;
		List<ProductInstanceData> productInstancesData = new List<ProductInstanceData>();
		for (int i = 0; i < productInstances.Count; i++)
		{
			productInstancesData.Add(productInstances[i].GetInstanceData());
		}
		tradingPostData.productData = productInstancesData;
		return tradingPostData;
	}

	public void SetInstanceData(TradingPostInstanceData data)
	{
		this.economyIndex = data.economyIndex;
		// Products are matched by list position, and entries beyond the shorter list are left
		// unchanged.
		for (int i = 0; i < productInstances.Count && i < data.productData.Count; i++)
		{
			productInstances[i].SetInstanceData(data.productData[i]);
		}
	}

	public void SellProduct(string productId, int amount)
	{
		var selectedInstance = productInstances.Find(x => x.data.identifier == productId);

		if(selectedInstance != null)
		{
			int value = CalculateProductValue(selectedInstance);
			// Payment is the value per thousand units, truncated, so value 250 and amount 2000
			// pays 500.
			int totalPayment = (int)((value / 1000f) * amount);
			selectedInstance.capacityUsage += amount;
			SingleSceneSingleton<PlayerEconomyManager>.Instance.AddMoney(totalPayment, PlayerTransactionType.Other);

			// show notification:
			string productNameFormatted = TSLocalization.GetTranslation(selectedInstance.data.productName, false, true);
			NotificationData notificationData = new NotificationData()
			{
				titleKey = TSLocalization.GetTranslation("market_product_sold_title", false, true),
				messageKey = TSLocalization.GetTranslation("market_product_sold_message", false, true),
				messageData = new string[] { amount.ToString(), productNameFormatted, totalPayment.ToString()},
				timeoutAutomaticallyAfterSeconds = 5f
			};
			NotificationsManager.ShowNotification(notificationData);
		}
	}

	private TimeManager TimeManager
	{
		get { return SingleSceneSingleton<TimeManager>.Instance; }
	}
}
