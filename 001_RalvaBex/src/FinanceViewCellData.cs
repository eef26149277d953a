/// <summary>
/// Holds one expense row: a localization key and seven integer daily amounts.
/// </summary>
public class FinanceViewCellData
{
    public string expenseType;
    public int[] expenses = new int[7];
}
