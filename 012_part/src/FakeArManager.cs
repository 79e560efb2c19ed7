/*
 * ArManager implementation backed by FakeArSystem, with a mouse-driven camera instead of device
 * tracking. It locates its FakeArCamera in the editor and forwards that camera's pose updates as
 * the manager's own pose event. It also subscribes the base handlers to FakeArSystem's
 * session-start, tracking and session-status events. Activation enables the AR camera, sets this
 * manager as ArManager.main and activates the child FakeArSystem object. Deactivation disables the
 * camera and object but leaves main unchanged. ReInitArSession activates before asking
 * FakeArSystem.main to reset and rerun the session. Data-set, marker-size and plane-configuration
 * calls do nothing here.
 */
using LorlaRo.Common;
using UnityEngine;

public class FakeArManager : ArManager
{
    [Header("FakeArManager")]
    public FakeArCamera fakeArCamera;

    private void OnValidate()
    {
        base.OnValidate();

        if (ArRaycaster == null)
            ArRaycaster = GetComponent<ArRaycaster>();
    }

    protected override void FindArCameraInEditor()
    {
        // Picks the first camera that has a FakeArCamera on itself or a child and stores both; if
        // none matches, both fields are left as they were.
        foreach (var cam in FindObjectsOfType<Camera>())
        {
            var fakeArCamera = cam.gameObject.GetComponentInChildren<FakeArCamera>();

            if (fakeArCamera != null)
            {
                this.fakeArCamera = fakeArCamera;
                _arCamera = cam;
                return;
            }
        }
    }

    protected override void SetDefaultArSystemInEditor()
    {
        arSystem = ArSystem.FakeAr;
    }

    protected override void Awake()
    {
        base.Awake();

        // Subscribed here and removed in OnDestroy, so fakeArCamera must be assigned before Awake
        // runs.
        fakeArCamera.ArCameraPoseUpdated += OnArCameraPoseUpdated;
    }

    protected override void OnDestroy()
    {
        fakeArCamera.ArCameraPoseUpdated -= OnArCameraPoseUpdated;

        base.OnDestroy();
    }

    private void OnArCameraPoseUpdated(ARUpdatePoseType updateType)
    {
        InvokeArCameraPoseUpdatedEvent(updateType);
    }

    protected override void RegisterArCallback()
    {
        FakeArSystem.SessionStarted += OnArStarted;
        FakeArSystem.TrackingStatusChanged += OnTrackingStatusChanged;
        FakeArSystem.SessionStatusChanged += OnARSessionStatusChanged;
    }

    protected override void UnregisterArCallback()
    {
        FakeArSystem.SessionStarted -= OnArStarted;
        FakeArSystem.TrackingStatusChanged -= OnTrackingStatusChanged;
        FakeArSystem.SessionStatusChanged -= OnARSessionStatusChanged;
    }

    protected override bool IsStarted()
    {
        return FakeArSystem.main != null && FakeArSystem.main.IsStarted;
    }

    /// <summary>
    /// These getters check FakeArSystem.main, like IsStarted.
    /// </summary>
    protected override ARTrackingStatus GetArTrackingStatus()
    {
        if (FakeArSystem.main == null)
        {
            return default(ARTrackingStatus);
        }
        return FakeArSystem.main.TrackingStatus;
    }

    protected override ARSessionStatus GetArSessionStatus()
    {
        if (FakeArSystem.main == null)
        {
            return ARSessionStatus.Stoped;
        }
        return FakeArSystem.main.SessionStatus;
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

    public override void ActivateThisArSystem(bool reset = false)
    {
        ArCamera.enabled = true;

        SetThisAsMain();

        // The true argument finds FakeArSystem even when its object is inactive, which it is after
        // DeactivateThisArSystem.
        GetComponentInChildren<FakeArSystem>(true).gameObject.SetActive(true);

        isActive = true;
    }

    public override void SetThisAsMain()
    {
        ArManager.main = this;
        // Assigning ArCamera to itself runs the property's setter again with the current camera.
        ArCamera = ArCamera;
    }

    public override void DeactivateThisArSystem(bool reset = false)
    {
        ArCamera.enabled = false;

        GetComponentInChildren<FakeArSystem>(true).gameObject.SetActive(false);

        isActive = false;
    }

    public override void ReInitArSession()
    {
        ActivateThisArSystem();

        FakeArSystem.main.ResetSessionAndRerun();
    }
}
