/*
 * Defines a two-state touch status: no touch activity, or rotating.
 */
using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;

public enum ArCameraScreenTouchStatus
{
    None, Rotating
}
