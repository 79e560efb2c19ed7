/*
 * Makes the gyro-only manager the shared TrackableManager.main whenever it is enabled, and exposes
 * that shared instance typed as this class, or null otherwise.
 */
using UnityEngine;
using LorlaRo.Core;

public class OnlyGyroTrackableManager : TrackableManager
{
    public static OnlyGyroTrackableManager MainOnlyGyro
    {
        get
        {
            if (TrackableManager.main as OnlyGyroTrackableManager)
            {
                return TrackableManager.main as OnlyGyroTrackableManager;
            }
            return null;
        }
    }
    private void Awake()
    {
    }
    private void OnEnable()
    {
        TrackableManager.main = this;
    }
}
