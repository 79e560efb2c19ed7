/*
 * Status enums for button input interception and fade view transitions.
 */
using UnityEngine;

public enum ButtonEavesdropperStatus
{
    Blocking,
    Freeing,
    Canceling,
}

public enum FadeViewStatus
{
    Deactive,
    Active,
    Activating,
    Deactivating,
}
