using UnityEngine;
using System;

/// <summary>
/// Type of the graphic contained in an object
/// </summary>
public enum GraphicTextType : int
{
    /// <summary>
    /// Explicit values fix each kind to an integer, so reordering the members keeps serialized
    /// choices intact.
    /// </summary>
    UI = 0,
    TextMesh = 1,
    TMPUGUI = 2
}
