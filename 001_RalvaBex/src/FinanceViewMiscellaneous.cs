/*
 * Fills a fixed finance summary panel from one FinanceViewMiscellaneousData. It writes localized
 * labels for the header, the days, the total, the loan, the balance and the borrow and repay
 * buttons, and currency strings for the daily totals, the loan, the balance and the button
 * amounts. SetCellData stores the data and redraws, and RefreshCellView can redraw again from the
 * stored object. Daily totals and balance are colored by sign. The repay button's visibility is
 * handled apart from the redraw.
 */
using TMPro;
using UnityEngine;


public class FinanceViewMiscellaneous : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI expenseTypeText;

    [SerializeField]
    private TextMeshProUGUI[] dayTexts;

    [SerializeField]
    private TextMeshProUGUI totalText;

    [SerializeField]
    private TextMeshProUGUI[] totalPriceTexts;

    [SerializeField]
    private TextMeshProUGUI loanText;

    [SerializeField]
    private TextMeshProUGUI loanPriceText;

    [SerializeField]
    private TextMeshProUGUI balanceText;

    [SerializeField]
    private TextMeshProUGUI balanceAmountText;

    [SerializeField]
    private TextMeshProUGUI borrowButtonText;

    [SerializeField]
    private TextMeshProUGUI borrowButtonAmountText;

    [SerializeField]
    private GameObject repayButtonContainer;

    [SerializeField]
    private TextMeshProUGUI repayButtonText;

    [SerializeField]
    private TextMeshProUGUI repayButtonAmountText;

    [SerializeField]
    private Color positiveColor;

    [SerializeField]
    private Color negativeColor;

    [SerializeField]
    private Color neutralColor;

    private FinanceViewMiscellaneousData cachedData;

    /// <summary>
    /// Only this method changes the repay container's visibility, and RefreshCellView leaves it as
    /// it is.
    /// </summary>
    public void SetRepayButtonContainerState(bool state)
    {
        repayButtonContainer.SetActive(state);
    }

    private void SetExpenseTypeText(string text)
    {
        GUIUtil.SetTextLocalization(expenseTypeText, text);
    }

    private void SetDayText(int index, string day)
    {
        GUIUtil.SetTextLocalization(dayTexts[index], day);
    }

    private void SetTotalText(string text)
    {
        GUIUtil.SetTextLocalization(totalText, text);
    }

    /// <summary>
    /// The sign picks the color before the currency text is written: 250 gets positiveColor, -250
    /// gets negativeColor and 0 gets neutralColor.
    /// </summary>
    private void SetTotalPriceText(int index, int price)
    {
        if (price > 0)
        {
            GUIUtil.SetTextColor(totalPriceTexts[index], positiveColor);
        }
        else if (price < 0)
        {
            GUIUtil.SetTextColor(totalPriceTexts[index], negativeColor);
        }
        else
        {
            GUIUtil.SetTextColor(totalPriceTexts[index], neutralColor);
        }
        GUIUtil.SetText(totalPriceTexts[index], UnitsUtil.CurrencyToString(price));
    }

    private void SetLoanText(string text)
    {
        GUIUtil.SetTextLocalization(loanText, text);
    }

    /// <summary>
    /// Unlike the totals and the balance, the loan amount keeps whatever color its text already
    /// has.
    /// </summary>
    private void SetLoanPriceText(int price)
    {
        GUIUtil.SetText(loanPriceText, UnitsUtil.CurrencyToString(price));
    }

    private void SetBalanceText(string text)
    {
        GUIUtil.SetTextLocalization(balanceText, text);
    }

    private void SetBalanceAmountText(int price)
    {
        if (price > 0)
        {
            GUIUtil.SetTextColor(balanceAmountText, positiveColor);
        }
        else if (price < 0)
        {
            GUIUtil.SetTextColor(balanceAmountText, negativeColor);
        }
        else
        {
            GUIUtil.SetTextColor(balanceAmountText, neutralColor);
        }
        GUIUtil.SetText(balanceAmountText, UnitsUtil.CurrencyToString(price));
    }

    private void SetBorrowButtonText(string key, int amount)
    {
        GUIUtil.SetTextLocalization(borrowButtonText, key);
        GUIUtil.SetText(borrowButtonAmountText, UnitsUtil.CurrencyToString(amount));
    }

    private void SetRepayButtonText(string key, int amount)
    {
        GUIUtil.SetTextLocalization(repayButtonText, key);
        GUIUtil.SetText(repayButtonAmountText, UnitsUtil.CurrencyToString(amount));
    }

    /// <summary>
    /// Needs cachedData, so SetCellData must have run before any direct call to this method.
    /// </summary>
    public void RefreshCellView()
    {
        SetExpenseTypeText(cachedData.expenseType);
        // Both loops follow the data arrays' lengths, so dayTexts and totalPriceTexts need at
        // least that many entries, which is seven with the default arrays.
        for (int i = 0; i < cachedData.days.Length; i++)
        {
            SetDayText(i, cachedData.days[i]);
        }
        for (int i = 0; i < cachedData.totalExpenses.Length; i++)
        {
            SetTotalPriceText(i, cachedData.totalExpenses[i]);
        }
        SetTotalText(cachedData.totalKey);
        SetLoanText(cachedData.loanKey);
        SetLoanPriceText(cachedData.loan);
        SetBalanceText(cachedData.balanceKey);
        SetBalanceAmountText(cachedData.balance);
        SetBorrowButtonText(cachedData.borrowButtonKey, cachedData.borrowAmount);
        SetRepayButtonText(cachedData.repayButtonKey, cachedData.borrowAmount);
    }

    /// <summary>
    /// Stores the reference and redraws at once, so later changes to the same object appear after
    /// the next RefreshCellView.
    /// </summary>
    public void SetCellData(FinanceViewMiscellaneousData data)
    {
        cachedData = data;
        RefreshCellView();
    }
}
