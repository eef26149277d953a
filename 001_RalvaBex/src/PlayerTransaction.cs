/*
 * One serializable money entry: a price, a date stored as a long, and its transaction type.
 */
using System;

[Serializable]
public struct PlayerTransaction
{
	public int price;
	public long binaryDate;
	public PlayerTransactionType type;
}
