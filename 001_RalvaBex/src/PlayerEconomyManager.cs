/*
 * Owns the player's money, loan and a rolling week of transactions, and feeds the finance screen.
 * Awake registers with the scene initializer and hooks the save handler. Start waits for
 * difficulty settings, loads or defaults the data, and waits for the player group and time
 * manager. It then subscribes hourly loan interest and reports completion. Earning and spending go
 * through AddMoney or PerformPurchase, which append a dated transaction. Transactions older than
 * six days are pruned before they are read or saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEconomyManager : SingleSceneSingleton<PlayerEconomyManager>
{
    public PlayerEconomyData data { get; private set; }
    public bool hasLoadedSaveData;


    [SerializeField] private SceneInitializer sceneInitializer;


    /// <summary>
    /// Fraction of the loan charged each game hour, taken from the difficulty settings in Start.
    /// </summary>
    private float loanInterest;
    private int maxLoanAmount;

    JSONSaveGameDataHandler<PlayerEconomyData> dataHandler;

    protected override void Awake()
    {
        SetInstance(this);

        if (sceneInitializer != null)
        {
            // Registers this object under its name so the scene initializer waits until Start
            // calls Complete.
            sceneInitializer.WaitForCompletion(name);
        }

        dataHandler = new JSONSaveGameDataHandler<PlayerEconomyData>(
            SaveGameDataTypes.PlayerEconomyData, "PlayerEconomyData");

        dataHandler.OnDefaultDataLoaded += OnDefaultDataLoaded;
        dataHandler.OnDataLoaded += OnDataLoaded;
        dataHandler.OnWillSaveData += OnWillSaveData;
    }

    private IEnumerator Start()
    {
        // The difficulty data must be available before the save handler is added, since
        // OnDefaultDataLoaded reads its start capital and loan.
        yield return PlaySettingsManager.WaitForLoaded();

        while (PlaySettingsManager.CurrentDifficultyData == null)
        {
            yield return null;
        }

        loanInterest = PlaySettingsManager.CurrentDifficultyData.loanInterest;
        maxLoanAmount = PlaySettingsManager.CurrentDifficultyData.loanMaxAmount;

        dataHandler.AddDataHandler();

        // Waits for the handler's loading, which reports back through the callbacks hooked in
        // Awake.
        yield return dataHandler.WaitDataIsLoaded();

        while (PlayerGroup == null)
        {
            yield return null;
        }

        yield return TimeManager.WaitForLoaded();
        // Subscribed only after loading has finished, so interest is charged against loaded data.
        TimeManager.OnGameHourEvent += PayLoanInterest;

        sceneInitializer.Complete(name);
    }

    protected override void OnDestroy()
    {
        dataHandler.RemoveDataHandler();
        base.OnDestroy();
    }

    private void OnDataLoaded()
    {
        // Copies the saved values into a fresh object; the transactions list is shared by
        // reference with the handler's data, not duplicated.
        data = new PlayerEconomyData();
        data.SetMoneyWithoutRegisteringTransaction(dataHandler.Data.GetMoneyAmount());
        data.loan = dataHandler.Data.loan;
        data.transactions = dataHandler.Data.transactions;
        hasLoadedSaveData = true;
    }

    private void OnWillSaveData()
    {
        // Pruning first keeps the saved list to the last six days.
        RemoveOldTransactions();

        dataHandler.Data.SetMoneyWithoutRegisteringTransaction(data.GetMoneyAmount());
        dataHandler.Data.loan = data.loan;
        dataHandler.Data.transactions = data.transactions;
    }

    private void OnDefaultDataLoaded()
    {
        data = new PlayerEconomyData();
        data.SetMoneyWithoutRegisteringTransaction(
            PlaySettingsManager.CurrentDifficultyData.startCapital);
        data.loan = PlaySettingsManager.CurrentDifficultyData.loanStartAmount;
        hasLoadedSaveData = true;
    }

    public void PayLoanInterest(int hours)
    {
        // No interest is charged while the current job is the tutorial.
        if (SingleSceneSingleton<JobsManager>.Exists)
        {
            if (SingleSceneSingleton<JobsManager>.Instance.IsCurrentJobTutorial())
            {
                return;
            }
        }
        
        // Charges once per elapsed hour, each time ceil(loan × interest), forced so the balance
        // may go negative; the loan itself does not grow, and 0 or fewer hours charge nothing.
        // With a loan of 10000 and interest 0.001, three hours charge 10 three times, 30 in all.
        while (hours-- > 0)
        {
            int interestAmount = Mathf.CeilToInt(data.loan * loanInterest);

            if (interestAmount > 0)
                PerformPurchase(interestAmount, PlayerTransactionType.LoanInterest, true);
        }
    }

    public bool Borrow(int amount)
    {
        // Only the current loan is compared with the limit, before the amount is added, so a loan
        // below the limit takes the full amount.
        if (data.loan < maxLoanAmount)
        {
            AddMoney(amount, PlayerTransactionType.Other);
            data.loan += amount;
            return true;
        }

        return false;
    }

    public bool Repay(int amount)
    {
        // Repaying needs an outstanding loan at least as large as the amount and enough money to
        // pay it.
        if (data.loan >= amount && CanPurchaseForPrice(amount))
        {
            PerformPurchase(amount, PlayerTransactionType.Other);
            data.loan -= amount;
            
            if (SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists)
            {
                SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.CheckPayOffDebtInCareer();
            }

            return true;
        }

        return false;
    }

    public void IncreaseLoanAmount(int amount)
    {
        if (data.loan < maxLoanAmount)
        {
            data.loan += amount;
        }
        else
        {
            return;
        }
    }

    public void AddMoney(int addValue, PlayerTransactionType expenseType)
    {
        // addValue may be negative; the transaction records it with its sign.
        data.SetMoneyWithoutRegisteringTransaction(data.GetMoneyAmount() + addValue);

        var transaction = new PlayerTransaction();
        transaction.price = addValue;
        transaction.binaryDate = TimeManager.DateTime.ToBinary();
        transaction.type = expenseType;
        data.transactions.Add(transaction);
        
        if (SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists)
        {
            SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.CheckMoneyAchievements();
            
            // Only positive amounts count as earnings.
            if (addValue > 0)
            {
                SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.OnMoneyEarned(addValue, expenseType);
            }
        }
    }

    public bool CanPurchaseForPrice(int price)
    {
        // Without a player group or its player data no purchase is allowed, whatever the balance.
        if (PlayerDataIsNull)
        {
            return false;
        }

        return price <= data.GetMoneyAmount();
    }


    public void PerformPurchase(int price, PlayerTransactionType expenseType, bool forced = false)
    {
        // forced skips the funds check, as loan interest does, so money can drop below zero.
        if (!forced && !CanPurchaseForPrice(price)) { return; }

        data.SetMoneyWithoutRegisteringTransaction(data.GetMoneyAmount() - price);

        var transaction = new PlayerTransaction();
        // Stored as a negative price so incomes and expenses sum directly per day.
        transaction.price = price * -1;
        transaction.binaryDate = TimeManager.DateTime.ToBinary();
        transaction.type = expenseType;
        data.transactions.Add(transaction);
    }

    public List<FinanceViewCellData> GetFinanceViewCellData()
    {
        var cells = new List<FinanceViewCellData>();
        // Builds one row per transaction type with day columns 0 to 6, the last being today.
        var dayOfWeekIndex = (int)TimeManager.DateTime.DayOfWeek;

        foreach (PlayerTransactionType context in Enum.GetValues(typeof(PlayerTransactionType)))
        {
            var transactionsOfType = GetTransactionsOfType(context);

            var cellData = new FinanceViewCellData();
            cellData.expenseType = ExpenseTypeToKey(context);

            for (int i = 0; i < transactionsOfType.Count; i++)
            {
                var date = DateTime.FromBinary(transactionsOfType[i].binaryDate);

                // Shifts weekdays so today lands in column 6: on a Wednesday (3) the offset is 3,
                // so a Monday (1) transaction goes to column 4 and a Thursday (4) to column 0.
                var dayOffset = 6 - dayOfWeekIndex;

                var transactionDayOfWeekIndex = (int)date.DayOfWeek;
                var dayIndex = (transactionDayOfWeekIndex + dayOffset) % 7;

                cellData.expenses[dayIndex] += transactionsOfType[i].price;
            }

            cells.Add(cellData);
        }

        return cells;
    }

    public FinanceViewMiscellaneousData GetFinanceViewMiscellaneousData()
    {
        var data = new FinanceViewMiscellaneousData();
        var dayOfWeekIndex = (int)TimeManager.DateTime.DayOfWeek;

        data.expenseType = "finances_header_incomeexpenses";
        for (int i = 0; i < 7; i++)
        {
            // Walks back from today; C# % keeps the sign, so the wrap fixes negatives: on a Monday
            // (1), i = 2 gives -1, then 6 (Saturday), stored in slot 4.
            var value = dayOfWeekIndex - i;
            value %= 7;
            if (value < 0) { value += 7; }
            data.days[6 - i] = TimeManager.DayOfWeekToKey((DayOfWeek)value);
        }
        // Slot 6 is always today and shows a today label instead of the weekday.
        data.days[6] = "finances_header_today";
        data.totalKey = string.Empty;
        data.loanKey = "finances_loan";
        data.loan = this.data.loan;
        data.balanceKey = "finances_balance";
        data.balance = this.data.GetMoneyAmount();
        data.repayButtonKey = "finances_button_repay";
        data.borrowButtonKey = "finances_button_borrow";
        data.borrowAmount = DataSheet.SettingsModel.GetById("player_borrow_amount").GetIntValue();

        return data;
    }

    private List<PlayerTransaction> GetTransactionsOfType(PlayerTransactionType type)
    {
        var transactionsOfType = new List<PlayerTransaction>();
        // Pruning here means the finance rows only cover the last six days.
        RemoveOldTransactions();

        for (int i = 0; i < data.transactions.Count; i++)
        {
            if (data.transactions[i].type == type)
            {
                transactionsOfType.Add(data.transactions[i]);
            }
        }

        return transactionsOfType;
    }

    public List<PlayerTransaction> GetPlayerTransactions()
    {
        RemoveOldTransactions();

        return data.transactions;
    }

    /// <summary>
    /// Reads 0 until a load callback has created data.
    /// </summary>
    public int GetPlayersLoan { get { return data == null ? 0 : data.loan; } }

    private void RemoveOldTransactions(int days = 7)
    {
        // Removes transactions more than days - 1 days old, six by default: 150 hours is 6.25 days
        // and goes, 140 hours is about 5.83 and stays.
        for (int i = 0; i < data.transactions.Count; i++)
        {
            var transactionDate = DateTime.FromBinary(data.transactions[i].binaryDate);

            var timeAddition = new TimeSpan(0, 0, 0, 0);

            transactionDate += timeAddition;

            var transactionDays = TimeManager.GetHoursSinceDate(transactionDate) / 24f;

            if (transactionDays > days - 1)
            {
                data.transactions.RemoveAt(i);
                // Steps back after a removal so the element that moved into slot i is not skipped.
                i--;
            }
        }
    }

    private string ExpenseTypeToKey(PlayerTransactionType type)
    {
        switch (type)
        {
            case PlayerTransactionType.NewEquipment:
                return "finances_category_newequipment";
            case PlayerTransactionType.SoldEquipment:
                return "finances_category_soldequipment";
            case PlayerTransactionType.EquipmentMaintenance:
                return "finances_category_equipmentmaintenance";
            case PlayerTransactionType.EquipmentRent:
                return "finances_category_equipmentrent";
            case PlayerTransactionType.FuelCost:
                return "finances_category_fuelcost";
            case PlayerTransactionType.NewLivestock:
                return "finances_category_newlivestock";
            case PlayerTransactionType.SoldLivestock:
                return "finances_category_soldlivestock";
            case PlayerTransactionType.LivestockUpkeep:
                return "finances_category_livestockupkeep";
            case PlayerTransactionType.NewFields:
                return "finances_category_newfields";
            case PlayerTransactionType.FarmingMaterials:
                return "finances_category_farmingmaterials";
            case PlayerTransactionType.HiredWorkers:
                return "finances_category_hiredworkers";
            case PlayerTransactionType.LoanInterest:
                return "finances_category_loaninterest";
            case PlayerTransactionType.Job:
                return "finances_category_job";
            case PlayerTransactionType.Other:
                return "finances_category_other";
        }

        // Types without a case fall through to this literal text rather than a localisation key.
        return "No case setup for expense type.";
    }

    bool PlayerGroupIsNull
    {
        get { return PlayerGroup == null; }
    }

    bool PlayerDataIsNull
    {
        get
        {
            if (PlayerGroupIsNull)
            {
                return true;
            }

            return PlayerGroup.PlayerData == null;
        }
    }

    PlayerGroup PlayerGroup
    {
        get { return PlayerGroupManager.PlayerGroup; }
    }

    TimeManager TimeManager
    {
        get { return TimeManager.Instance; }
    }

    PlaySettingsManager PlaySettingsManager
    {
        get { return PlaySettingsManager.Instance; }
    }
}
