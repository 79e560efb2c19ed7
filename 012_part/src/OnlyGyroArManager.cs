/*
 * ArManager for the gyro-only AR system. It forwards OnlyGyroArSystem's start, tracking and
 * session status events, and OnlyGyroArCamera's pose updates, into the base manager's callbacks.
 * Session and tracking queries read OnlyGyroArSystem.main and return defaults when it is null.
 * Activating or deactivating turns the AR camera on or off and shows or hides the child object
 * that holds the OnlyGyroArSystem. The data set, marker and plane configuration calls do nothing.
 */
using UnityEngine;

public class OnlyGyroArManager : ArManager
{

    public static OnlyGyroArManager mainOnlyGyro;
    #region OnlyGyroAr

    [Header("OnlyGyroArManager")]
    public OnlyGyroArCamera onlyGyroArCamera;
    #endregion

    private void OnValidate()
    {
        base.OnValidate();
        if (ArRaycaster == null)
        {
            ArRaycaster = GetComponent<ArRaycaster>();
        }
    }
    protected override void FindArCameraInEditor()
    {
        // Picks the first camera that has an OnlyGyroArCamera on itself or a child, in the order
        // FindObjectsOfType returns.
        foreach (Camera cam in FindObjectsOfType<Camera>())
        {
            OnlyGyroArCamera onlyGyroAr = cam.gameObject.GetComponentInChildren<OnlyGyroArCamera>();
            if (onlyGyroAr)
            {
                onlyGyroArCamera = onlyGyroAr;
                _arCamera = cam;
                break;
            }
        }
    }
    protected override void SetDefaultArSystemInEditor()
    {
        arSystem = ArSystem.OnlyGyroAr;
    }
    protected override void Awake()
    {
        mainOnlyGyro = this;
        base.Awake();
        // onlyGyroArCamera must be assigned before Awake, since it is dereferenced here and again
        // in OnDestroy.
        onlyGyroArCamera.ArCameraPoseUpdated += OnArCameraPoseUpdated;
    }
    protected override void OnDestroy()
    {
        onlyGyroArCamera.ArCameraPoseUpdated -= OnArCameraPoseUpdated;
        base.OnDestroy();
    }

    private void OnArCameraPoseUpdated(ARUpdatePoseType updateType)
    {
        InvokeArCameraPoseUpdatedEvent(updateType);
    }

    protected override void RegisterArCallback()
    {
        OnlyGyroArSystem.SessionStarted += OnArStarted;
        OnlyGyroArSystem.TrackingStatusChanged += OnTrackingStatusChanged;
        OnlyGyroArSystem.SessionStatusChanged += OnARSessionStatusChanged;

    }
    protected override void UnregisterArCallback()
    {
        OnlyGyroArSystem.SessionStarted -= OnArStarted;
        OnlyGyroArSystem.TrackingStatusChanged -= OnTrackingStatusChanged;
        OnlyGyroArSystem.SessionStatusChanged -= OnARSessionStatusChanged;

    }

    protected override bool IsStarted()
    {
        return OnlyGyroArSystem.main != null && OnlyGyroArSystem.main.IsStarted;
    }
    protected override ARTrackingStatus GetArTrackingStatus()
    {
        // Null-checked, like the session status getter.
        if (OnlyGyroArSystem.main == null)
        {
            // Without a system this returns the enum's default (zero) value.
            return default(ARTrackingStatus);
        }
        return OnlyGyroArSystem.main.TrackingStatus;
    }
    protected override ARSessionStatus GetArSessionStatus()
    {
        if (OnlyGyroArSystem.main == null)
        {
            // Without a system the session reads as Stoped.
            return ARSessionStatus.Stoped;
        }
        return OnlyGyroArSystem.main.SessionStatus;
    }
    public override void ActivateOnlyOneDataSet(string dataSetName)
    {
    }
    public override void ActivateAllDataSet()
    {
    }
    public override void DeactivateAllDataSet()
    {
    }

    public override void ResizeDataSetMarkers(string dataSetName, Vector2 size)
    {
    }
    public override void ResizeAllDataSetsMarkers(string[] dataSetsName, Vector2 size)
    {
    }
    public override void SetPlaneTypeConfiguration(ConfigurationPlaneType configurationPlaneType)
    {
    }


    #region Utils



    public override void ActivateThisArSystem(bool reset = false)
    {
        ArCamera.enabled = true;
        SetThisAsMain();
        // The true argument also finds an OnlyGyroArSystem on an inactive child, which is needed
        // in order to activate it.
        GetComponentInChildren<OnlyGyroArSystem>(true).gameObject.SetActive(true);
        isActive = true;
    }
    public override void SetThisAsMain()
    {
        ArManager.main = this;
        ArCamera = ArCamera;
    }

    public override void DeactivateThisArSystem(bool reset = false)
    {
        ArCamera.enabled = false;

        GetComponentInChildren<OnlyGyroArSystem>(true).gameObject.SetActive(false);
        isActive = false;
    }

    public override void ReInitArSession()
    {

        ActivateThisArSystem();
        // Runs after activation; it stops and reruns the session so that the Started events fire
        // again.
        OnlyGyroArSystem.main.ResetSessionAndRerun();
    }

    #region CameraBackground
    public override void EnableCameraBackground(bool enable)
    {
        base.EnableCameraBackground(enable);
        // The camera's setter ignores an unchanged value; otherwise it restarts or stops the feed
        // according to the current session status.
        onlyGyroArCamera.ShowBackgound = enable;
    }
    public override bool IsBackgroundEnabled
    {
        get
        {
            // Reports the camera's own flag rather than any state kept by the base class.
            return onlyGyroArCamera.ShowBackgound;
        }

    }
    #endregion

    #endregion
}
