using UnityEngine;
using System;

/// <summary>
/// Type of the text contained in an object
/// </summary>
public enum TextType : int
{
    /// <summary>
    /// Explicit values keep saved text kinds stable if members are reordered or added.
    /// </summary>
    UI = 0, 
    TextMesh = 1, 
    TMPUGUI = 2
}
