/*
 * Supplies the market scroller with one MarketDataRow per trading post in the EconomyManager. Each
 * recycled row is bound to its post and registered as that post's view, so price updates reach it.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class MarketDataViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
	[SerializeField] 
	private EnhancedScroller scroller;

	[SerializeField] 
	private MarketDataRow marketDataRowPrefab;

	void Awake()
	{
		scroller.Delegate = this;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		var row = scroller.GetCellView(marketDataRowPrefab) as MarketDataRow;
		row.tradingPost = EconomyManager.tradingPosts[dataIndex];
		row.tradingPost.SetView(row);
		// Tints left on a recycled row are cleared before it is redrawn.
		row.ResetCellColors();
		row.RefreshCellView();
		return row;
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		if (SingleSceneSingleton<EconomyManager>.Exists)
		{
			return EconomyManager.tradingPosts.Count;
		}

		return 0;
	}

	public void ReloadData()
	{
		scroller.ReloadData(0f);
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		// Row height comes from the prefab's RectTransform, with 50 units as the fallback when the
		// prefab or its RectTransform is missing.
		if (marketDataRowPrefab == null)
		{
			return 50f;
		}

		var rect = marketDataRowPrefab.GetComponent<RectTransform>();
		if (rect == null)
		{
			return 50f;
		}

		return rect.sizeDelta.y;
	}

	private EconomyManager EconomyManager
	{
		get { return SingleSceneSingleton<EconomyManager>.Instance; }
	}
}
