/*
 * Enumerates deep link sources, with None as the zero default when no link applies.
 */
using UnityEngine;

public enum DeepLinkType
{
    None, Quamelin, Firebase, Google, InAppClick, OneSignal, Clip
}
