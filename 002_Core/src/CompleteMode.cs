/*
 * Enumerates two completion modes, username-and-password and social; the default is the first.
 */
using UnityEngine;

public enum CompleteMode
{
    Username_Password,
    Social
}
