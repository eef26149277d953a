/*
 * Drives the market screen. Once the EconomyManager has loaded, it subscribes to every product's
 * property changes and redraws and flashes the row showing the affected trading post. Enabling the
 * view reloads the scroller, and each appearance refreshes the player's stock row.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using EnhancedUI.EnhancedScroller;

public class MarketDataViewController : BaseIngameOptionsViewController
{
	[SerializeField] 
	private MarketDataViewHandler marketDataViewHandler;

	[SerializeField] 
	private PlayerStockDataRow playerStockDataRow;

	IEnumerator Start()
	{
		yield return SingleSceneSingleton<EconomyManager>.WaitForLoaded();
		Initialize();
	}

	public void Initialize()
	{
		for (int i = 0; i < EconomyManager.tradingPosts.Count; i++)
		{
			for (int j = 0; j < EconomyManager.tradingPosts[i].productInstances.Count; j++)
			{
				EconomyManager.tradingPosts[i].productInstances[j].PropertyChanged += OnProductPropertyChanged;
			}
		}
	}

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();
		marketDataViewHandler.ReloadData();
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);
		playerStockDataRow.RefreshCellView();
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
	}

	public void OnProductPropertyChanged(ProductInstance product, string property)
	{
		// Only currentPrice changes are acted on, and only when the post has a bound row, the
		// economy is open and that row's active flag is set.
		if (property == "currentPrice" && product.GetOwner().GetView() != null && 
			EconomyManager.isOpened && product.GetOwner().GetView().active)
		{
			product.GetOwner().GetView().RefreshCellView();
			product.GetOwner().GetView().FlashCellColor(product);
		}
	}

	private EconomyManager EconomyManager
	{
		get { return SingleSceneSingleton<EconomyManager>.Instance; }
	}
}
