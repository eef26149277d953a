/*
 * Displays one trading post as a scroller row: a localized name plus, per economy product, a price
 * cell with a trend indicator. RefreshCellView redraws the row from the bound tradingPost and
 * places each product in the column given by its name's position in the economy's product-name
 * list. FlashCellColor briefly tints a price cell when that price moves, and a coroutine restores
 * the background afterwards.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class MarketDataRow : EnhancedScrollerCellView
{
	[SerializeField]
	private Image[] cellBackgrounds;

	[SerializeField]
	private Color defaultCellColor;
	[SerializeField]
	private Color positiveCellColor;
	[SerializeField]
	private Color negativeCellColor;
	[SerializeField]
	private Color specialDealCellColor;

	[SerializeField]
	private TextMeshProUGUI tradingPostNameText;

	[SerializeField]
	private TextMeshProUGUI[] productPriceTexts;

	[SerializeField]
	private MarketPriceIndicator[] indicators;

	[SerializeField]
	private GameObject oddBackground;
	[SerializeField]
	private GameObject evenBackground;

	public TradingPostInstance tradingPost;

	public void SetTradingPostNameText(string text)
	{
		GUIUtil.SetTextLocalization(tradingPostNameText, text);
	}

	public void SetProductPriceText(int index, string priceText)
	{
		GUIUtil.SetText(productPriceTexts[index], priceText);
	}

	public override void RefreshCellView()
	{
		base.RefreshCellView();

		if (tradingPost != null)
		{
			var products = tradingPost.productInstances;
			var economyManager = tradingPost.GetEconomy();

			// Every column is blanked first, so a recycled row shows no stale prices for products
			// this post lacks.
			for (int i = 0; i < productPriceTexts.Length; i++)
			{
				SetProductPriceText(i, string.Empty);
				indicators[i].SetIndicatorState(PriceIndicatorState.None);
			}

			for (int i = 0; i < products.Count; i++)
			{
				// A product whose name is not in the list (-1) gets no column, and a found index
				// must fit within the text and indicator arrays.
				int index = economyManager.GetProductNames().IndexOf(products[i].data.productName);
				if (index != -1)
				{
					SetProductPriceText(index, products[i].currentPrice.ToString());
					// A special deal outranks the trend; otherwise the price is compared with
					// closingPrice, so 120 against 100 gives Positive.
					if (products[i].hasSpecialDeal)
					{
						indicators[index].SetIndicatorState(PriceIndicatorState.SpecialDeal);
					}
					else if (products[i].currentPrice == products[i].closingPrice)
					{
						indicators[index].SetIndicatorState(PriceIndicatorState.None);
					}
					else if (products[i].currentPrice > products[i].closingPrice)
					{
						indicators[index].SetIndicatorState(PriceIndicatorState.Positive);
					}
					else
					{
						indicators[index].SetIndicatorState(PriceIndicatorState.Negative);
					}
				}
			}

			SetTradingPostNameText(tradingPost.data.detailsKey);
		}
		else
		{
			Debug.Log("Can't refresh cell! Missing TradingPost reference.");
		}

		if (cellIndex % 2 == 0)
		{
			oddBackground.SetActive(false);
			evenBackground.SetActive(true);
		}
		else
		{
			oddBackground.SetActive(true);
			evenBackground.SetActive(false);
		}
	}

	public void ResetCellColors()
	{
		// Restores every price background, which clears any tint left by a flash coroutine that
		// stopped before finishing.
		for (int i = 0; i < cellBackgrounds.Length; i++)
		{
			if (cellBackgrounds[i].color != defaultCellColor)
			{
				cellBackgrounds[i].color = defaultCellColor;
			}
		}
	}

	public void FlashCellColor(ProductInstance product)
	{
		int productIndex = tradingPost.GetEconomy().GetProductNames().IndexOf(product.data.productName);
		if (gameObject.activeInHierarchy && productIndex != -1)
		{
			// Tints the row registered on the product's trading post rather than this instance,
			// and only while that post's economyIndex matches the row's dataIndex.
			var row = product.GetOwner().GetView();

			if (product.GetOwner().economyIndex == row.dataIndex)
			{
				// Unlike the indicator, the flash compares with previousPrice, so an unchanged
				// price with no deal gets no flash.
				row.cellBackgrounds[productIndex].color = row.defaultCellColor;
				if (product.hasSpecialDeal)
				{
					StartCoroutine(FlashColorRoutine(row.cellBackgrounds[productIndex], specialDealCellColor, row.defaultCellColor, 0.5f));
				}
				else if (product.currentPrice < product.previousPrice)
				{
					StartCoroutine(FlashColorRoutine(row.cellBackgrounds[productIndex], negativeCellColor, row.defaultCellColor, 0.5f));
				}
				else if (product.currentPrice > product.previousPrice)
				{
					StartCoroutine(FlashColorRoutine(row.cellBackgrounds[productIndex], positiveCellColor, row.defaultCellColor, 0.5f));
				}
			}
		}
	}

	IEnumerator FlashColorRoutine(Image cellBackground, Color color, Color defaultCellColor, float timeInSeconds)
	{
		// When the passed colour equals default(Color), the background's current colour is
		// restored instead.
		var defaultColor = defaultCellColor == default(Color) ? cellBackground.color : defaultCellColor;
		cellBackground.color = color;
		yield return new WaitForSeconds(timeInSeconds);
		cellBackground.color = defaultColor;
	}
}
