/*
 * Abstract base for an occlusion controller. It declares operations to enable depth or human
 * occlusion at a given quality, disable it, stop all of it, and toggle mesh occlusion, and it
 * exposes a static main instance. Subclasses raise the two static events through the protected
 * helpers, because C# lets an event be invoked only inside its declaring class.
 */
using System;
using UnityEngine;

public abstract class ArOcclusionManager : MonoBehaviour
{
    /// <summary>
    /// Both events start with an empty handler, so the helpers can raise them without a null check.
    /// </summary>
    public static event Action EnableOcclusionChangeRequested = () => { };
    public static event Action IsOcclusionEnableChanged = () => { };

    public static ArOcclusionManager main;

    public abstract ArEnvironmentDepthMode ArActualEnvironmentDepthMode { get; }
    public abstract ArHumanMode ArActualHumanMode { get; }

    public abstract bool IsMeshOcclusionEnabled { get; }
    public abstract bool OcclusionSupported { get; }

    public abstract void EnableOcclusion(ArOcclusionType type, ArOcclusionQuality arOcclusionQuality);

    public abstract void DisableOcclusion(ArOcclusionType type);

    public abstract void StopAllOcclusion();

    public abstract void EnableOcclusionMesh();

    public abstract void DisableOcclusionMesh(bool triggerEvent = true);

    public abstract bool IsOcclusionEnabled { get; }

    protected void CallEnableOcclusionChangeRequested()
    {
        EnableOcclusionChangeRequested();
    }

    protected void CallIsOcclustionEnableChanged()
    {
        IsOcclusionEnableChanged();
    }
}
