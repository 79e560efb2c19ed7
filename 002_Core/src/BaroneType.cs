/*
 * Enumerates four kinds, with None first, so an unset value reads as None.
 */
using UnityEngine;

public enum BaroneType
{
    None, GPFFake, HaveNoSIM, Emulator
}
