/*
 * Serializable pair of a boolean result and a string id.
 */
using UnityEngine;



[System.Serializable]
public struct BaroneData
{
    public bool result;
    public string id;
}
