/*
 * Draws one expense row inside an EnhancedScroller: a localized expense-type label, one currency
 * text per daily amount, and an odd or even background. FinanceViewHandler hands each recycled
 * cell its FinanceViewCellData through SetCellData, which stores the data and redraws at once.
 * RefreshCellView can later redraw from that stored data alone.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using TMPro;


public class FinanceViewCell : EnhancedScrollerCellView
{
    [SerializeField]
    private TextMeshProUGUI expenseTypeText;

    [SerializeField]
    private TextMeshProUGUI[] dayPriceTexts;

    [SerializeField]
    private Color positiveColor;

    [SerializeField]
    private Color negativeColor;

    [SerializeField]
    private Color neutralColor;

    [SerializeField]
    private GameObject oddBackground;

    [SerializeField]
    private GameObject evenBackground;

    private FinanceViewCellData cachedData;

    private void SetExpenseTypeText(string text)
    {
        GUIUtil.SetTextLocalization(expenseTypeText, text);
    }

    /// <summary>
    /// The sign picks the color before the currency string is written: 120 gets positiveColor, -40
    /// gets negativeColor and 0 gets neutralColor.
    /// </summary>
    private void SetDayPriceText(int index, int price)
    {
        if (price > 0)
        {
            GUIUtil.SetTextColor(dayPriceTexts[index], positiveColor);
        }
        else if (price < 0)
        {
            GUIUtil.SetTextColor(dayPriceTexts[index], negativeColor);
        }
        else
        {
            GUIUtil.SetTextColor(dayPriceTexts[index], neutralColor);
        }
        GUIUtil.SetText(dayPriceTexts[index], UnitsUtil.CurrencyToString(price));
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();
        SetExpenseTypeText(cachedData.expenseType);
        // The loop follows the data's length, so dayPriceTexts needs at least as many entries as
        // expenses, which is seven by default.
        for (int i = 0; i < cachedData.expenses.Length; i++)
        {
            SetDayPriceText(i, cachedData.expenses[i]);
        }
        
        // Parity of cellIndex decides the background: cellIndex 0 or 2 shows evenBackground, and 1
        // or 3 shows oddBackground.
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

    public void SetCellData(FinanceViewCellData data)
    {
        cachedData = data;
        RefreshCellView();
    }
}
