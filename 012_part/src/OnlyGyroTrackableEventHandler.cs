/*
 * A trackable handler for gyro-only AR that reports itself found on Start and uses a fixed id and
 * name. It registers with the shared TrackableManager only while that manager is an
 * OnlyGyroTrackableManager; otherwise register and unregister calls do nothing.
 */
using UnityEngine;
using LorlaRo.Core;

public class OnlyGyroTrackableEventHandler : TrackableEventHandler
{
    [Header("OnlyGyroTrackableEventHandler")]
    public bool setFoundOnStart = true;
    #region PrivateMethods ---------------------------------------------
    //--------------------------------------------------------------------------
    private void Start()
    {
        base.Start();
        if (setFoundOnStart)
        {
            OnTrackableFound();
        }
    }
    public override void DestroyTrackableEventHandler()
    {
        Destroy(gameObject);
    }
    protected override string GetTrackableId()
    {
        return "OnlyGyroTrackableEventHandler";
    }
    protected override string GetTrackableName()
    {
        return "OnlyGyroTrackableEventHandler";
    }
    /// <summary>
    /// Footprint on the ground plane from the local X and Z scale; a scale of (2, 1, 3) gives (2,
    /// 3).
    /// </summary>
    protected override Vector2 GetTrackableSize()
    {
        return new Vector2(transform.localScale.x, transform.localScale.z);
    }
    protected override void RegisterToTrackableArSystemEvents()
    {
        if (OnlyGyroTrackableManager.MainOnlyGyro != null)
        {
            OnlyGyroTrackableManager.MainOnlyGyro.RegisterTrackableEventHandler(this);
        }
    }
    protected override void UnregisterToTrackableArSystemEvents()
    {
        if (OnlyGyroTrackableManager.MainOnlyGyro != null)
        {
            OnlyGyroTrackableManager.MainOnlyGyro.UnregisterTrackableEventHandler(this);
        }
    }
    #endregion ---------------------------------------------
}
