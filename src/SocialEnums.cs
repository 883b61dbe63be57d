/*
 * Networking has only FB; GiftType pins None through Energy to the values 0 to 3.
 */
using UnityEngine;

public enum Networking
{
    FB,
}

public enum GiftType
{
    None = 0,
    HardCurrency = 1,
    SoftCurrency = 2,
    Energy = 3
}
