using UnityEngine;

/// <summary>
/// Base type found by the managers' scene-wide search when fonts are pushed.
/// </summary>
public abstract class SharedFontListener : MonoBehaviour
{
    // Font changed callback
    public abstract void UpdateSharedFont();
}
