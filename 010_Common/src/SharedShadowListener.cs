using UnityEngine;

/// <summary>
/// Base type found by the generic manager's search when shadows are pushed.
/// </summary>
public abstract class SharedShadowListener : MonoBehaviour
{
    // Shadow changed callback
    public abstract void UpdateSharedShadow();
}
