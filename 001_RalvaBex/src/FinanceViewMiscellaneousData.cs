/// <summary>
/// Carries everything FinanceViewMiscellaneous shows: localization keys for its labels, seven day
/// keys and totals, and integer loan, balance and borrow amounts.
/// </summary>
public class FinanceViewMiscellaneousData
{
    public string expenseType;

    public string[] days = new string[7];

    public int[] totalExpenses = new int[7];
    public string totalKey;

    public string loanKey;

    public int loan;

    public string balanceKey;

    public int balance;

    public string borrowButtonKey;

    public string repayButtonKey;

    public int borrowAmount;
}
