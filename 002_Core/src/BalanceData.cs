/*
 * Serializable value that carries three float balances together as one struct.
 */
using UnityEngine;


[System.Serializable]
public struct BalanceData
{
    public float balanceSum;
    public float selderexManagedBalance;
    public float treasure_balance;
}
