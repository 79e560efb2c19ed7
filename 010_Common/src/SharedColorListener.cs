using UnityEngine;

/// <summary>
/// Base type found by the managers' scene-wide search when colours are pushed.
/// </summary>
public abstract class SharedColorListener : MonoBehaviour
{
    // Color changed callback
    public abstract void UpdateSharedColor();
}
