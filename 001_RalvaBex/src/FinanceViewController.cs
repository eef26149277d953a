/*
 * Drives the finances screen, where the player borrows or repays a fixed amount read from
 * settings. Borrow and Repay are reached from controller X/Y in Update or called from outside.
 * Each one calls the economy manager, rebuilds cell data, refreshes the cells, shows a popup and
 * updates the repay button. Input is accepted only between ViewDidAppear and the next
 * ViewWillAppear, and only while no transition or popup is active.
 */
using FENRIREX;
using TSInput;
using Rewired;
using UnityEngine;
using System.Collections.Generic;

public class FinanceViewController : BaseIngameOptionsViewController
{
    [SerializeField]
    private FinanceViewHandler financeViewHandler = null;
    [SerializeField]
    private FinanceViewMiscellaneous financeViewMiscellaneous = null;

    private Player PlayerInput
    {
        get
        {
            return TSInputManager.Instance.GetPrimaryPlayer();
        }
    }

    private PlayerEconomyManager PlayerEconomyManager
    {
        get
        {
            return SingleSceneSingleton<PlayerEconomyManager>.Instance;
        }
    }

    /// <summary>
    /// Cleared in ViewWillAppear and set in ViewDidAppear, so controller presses are ignored while
    /// the view animates in.
    /// </summary>
    private bool isInputEnabled;
    /// <summary>
    /// Used both as the borrow amount and as the repay amount, and inserted into the popup
    /// messages.
    /// </summary>
    private int borrowAmount;

    private void Start()
    {
        // Read once in Start, so a changed setting takes effect only after the controller
        // restarts.
        borrowAmount = DataSheet.SettingsModel.GetById("player_borrow_amount").GetIntValue();
    }

    private void Update()
    {
        if (PlayerInput == null)
        {
            return;
        }
        if (NavigationController != null && !NavigationController.IsInTransition && !TSPopup.IsShowingPopup() && isInputEnabled)
        {
            if (PlayerInput.GetButtonDown(InputAction.UI_X))
            {
                Borrow();
            }
            else if (PlayerInput.GetButtonDown(InputAction.UI_Y))
            {
                // Repays only when a loan exists and the player can cover one full borrowAmount.
                if (PlayerEconomyManager.GetPlayersLoan > 0 && PlayerEconomyManager.data.GetMoneyAmount() >= borrowAmount)
                {
                    Repay();
                }
            }
        }
    }

    public void Borrow()
    {
        bool debtSucceded = PlayerEconomyManager.Borrow(borrowAmount);

        // Cell data is rebuilt before the refresh so the active cells show the new loan and money
        // values.
        SetCellData();

        financeViewHandler.RefreshActiveCellViews();

        if (debtSucceded)
        {
            string message = string.Format(TSLocalization.GetTranslation("finances_borrow_message", false, true), borrowAmount);
            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Normal, "finances_borrow_title", message, null);
        }
        else
        {
            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Normal, "finances_borrow_not_possible_title", "finances_borrow_not_possible_message", null);
        }

        // The repay button is shown once the loan reaches at least one borrowAmount. A failed
        // borrow leaves the button as it was.
        if (PlayerEconomyManager.GetPlayersLoan >= borrowAmount)
        {
            financeViewMiscellaneous.SetRepayButtonContainerState(true);
        }
    }

    public void Repay()
    {
        bool repaid = PlayerEconomyManager.Repay(borrowAmount);

        SetCellData();

        financeViewHandler.RefreshActiveCellViews();

        if (repaid)
        {
            string message = string.Format(TSLocalization.GetTranslation("finances_repay_message", false, true), borrowAmount);
            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Normal, "finances_repay_title", message, null);
        }

        // Hides the repay button once the loan is cleared or the player can no longer afford
        // another repayment.
        if (PlayerEconomyManager.GetPlayersLoan <= 0 || PlayerEconomyManager.data.GetMoneyAmount() < borrowAmount)
        {
            financeViewMiscellaneous.SetRepayButtonContainerState(false);
        }
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        SetCellData();
        isInputEnabled = false;
        // Both conditions must hold for the repay button to show when the view opens.
        if (PlayerEconomyManager.GetPlayersLoan >= borrowAmount && PlayerEconomyManager.data.GetMoneyAmount() >= borrowAmount)
        {
            financeViewMiscellaneous.SetRepayButtonContainerState(true);
        }
        else
        {
            financeViewMiscellaneous.SetRepayButtonContainerState(false);
        }
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        financeViewHandler.ReloadData();
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        isInputEnabled = true;
    }

    /// <summary>
    /// Merges the per-category expense arrays into column totals and passes both the per-category
    /// list and the totals to the views. Example: entries [10, 20] and [5, 1] give totals [15, 21].
    /// </summary>
    private void SetCellData()
    {
        // With no economy manager in the scene, nothing is updated.
        if (!SingleSceneSingleton<PlayerEconomyManager>.Exists)
        {
            return;
        }
        List<FinanceViewCellData> cellData = PlayerEconomyManager.GetFinanceViewCellData();
        FinanceViewCellData mergedData = new FinanceViewCellData();
        int sum = 0;
        // The column count comes from the first entry's array, so the list must be non-empty and
        // every entry needs at least that many columns.
        for (int j = 0; j < cellData[0].expenses.Length; j++)
        {
            for (int i = 0; i < cellData.Count; i++)
            {
                sum += cellData[i].expenses[j];
            }
            mergedData.expenses[j] = sum;
            sum = 0;
        }
        var miscellaneousData = PlayerEconomyManager.GetFinanceViewMiscellaneousData();
        miscellaneousData.totalExpenses = mergedData.expenses;
        financeViewHandler.SetExpenseCatergorieData(cellData);
        financeViewMiscellaneous.SetCellData(miscellaneousData);
    }
}
