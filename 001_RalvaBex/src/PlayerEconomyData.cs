/*
 * Serializable money, loan and transaction record; money is private, and its setter records no
 * transaction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerEconomyData
{
    [SerializeField] private int money;
    public int loan;
    public List<PlayerTransaction> transactions = new List<PlayerTransaction>();

    public void SetMoneyWithoutRegisteringTransaction(int amount)
    {
        money = amount;
    }

    public int GetMoneyAmount()
    {
        return money;
    }
}
