/*
 * Runs a gyro-only AR session as a small state machine and broadcasts its state through static
 * events. RunSession loads the CardboardMagicWindow XR type, and its callback sets SessionStatus
 * to Started. PauseSession stops the loaded XR type and sets Paused or Stoped. Each SessionStatus
 * change maps onto a TrackingStatus: Started to Tracking, Paused to LostTracking, Stoped to
 * NotTracking. Reaching Tracking spawns a default plane child when useDefaultPlane is set.
 * OnEnable and OnDisable pause and resume the session when the component is toggled.
 */
using UnityEngine;
using System.Collections;
using System;
using LorlaRo.Core;
using LorlaRo.Common;

public class OnlyGyroArSystem : MonoBehaviour
{
    //Status------------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    [Header("Status")]
    //--------------------------------------------------------------------------
    //ARSessionStatus---------------------------------------------------
    [Header("SessionStatus")]
    [SerializeField]
    private ARSessionStatus _arSessionStatus;
    /// <summary>
    /// Setting the status first updates TrackingStatus and raises the specific session event in
    /// OnSessionStatusChange, then raises SessionStatusChanged, so listeners to the general event
    /// see tracking already updated.
    /// </summary>
    public ARSessionStatus SessionStatus
    {
        get
        {
            return _arSessionStatus;
        }
        private set
        {
            _arSessionStatus = value;
            OnSessionStatusChange();
            SessionStatusChanged(_arSessionStatus);
        }
    }
    /// <summary>
    /// Captured in OnDisable; OnEnable resumes the session only if this was Started.
    /// </summary>
    private ARSessionStatus statusBeforeDisable;
    public bool IsStarted
    {
        get
        {
            return SessionStatus == ARSessionStatus.Started;
        }
    }
    //ARTrackingStatus---------------------------------------------------
    [Header("TrackingStatus")]
    [SerializeField]
    private ARTrackingStatus _trackingStatus;
    /// <summary>
    /// The field is written before TrackingStatusChanged and OnTrackingStatusChanged run, so both
    /// see the new value; the latter may create the default plane.
    /// </summary>
    public ARTrackingStatus TrackingStatus
    {
        get
        {
            return _trackingStatus;
        }
        private set
        {
            _trackingStatus = value;
            OnTrackingStatusChange();
            if (TrackingStatusChanged != null)
            {
                TrackingStatusChanged(_trackingStatus);
            }
            OnTrackingStatusChanged();
        }
    }
    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    //DefaultPlane------------------------------------------------------
    [Header("DefaultPlane")]
    public bool useDefaultPlane = false;
    public TrackableEventHandler defaultPlanePrefab;
    public TrackableEventHandler defaultPlane;
    //--------------------------------------------------------------------------

    private bool started = false;
    private Coroutine permissionCoroutine;

    //Editor------------------------------------------------------------------------------
    [Header("Editor")]
    public bool setTrackingStatus = false;
    public ARTrackingStatus arTrackingStatusToSetInEditor;

    public static OnlyGyroArSystem main;
    [Header("OnlyGyroArSystem")]
    public bool runSessionOnStart = true;
    public bool managedSessionOnEnableAndDisable = true;
    /// <summary>
    /// Local position of the spawned default plane relative to this object; the default is 1.5
    /// units along local forward.
    /// </summary>
    public Vector3 planeOffset = Vector3.forward * 1.5f;
    protected void OnValidate()
    {
        // Inspector one-shot button: ticking setTrackingStatus pushes
        // arTrackingStatusToSetInEditor through the setter, firing the tracking events, then
        // unticks itself.
        if (setTrackingStatus)
        {
            TrackingStatus = arTrackingStatusToSetInEditor;
            setTrackingStatus = false;
        }
    }
    public void Awake()
    {
        main = this;
        TrackableManager.TrackableEventHandlerRemoved += OnTrackableEventHandlerRemoved;
    }
    public void OnDestroy()
    {
        TrackableManager.TrackableEventHandlerRemoved -= OnTrackableEventHandlerRemoved;
    }
    public void OnEnable()
    {
        // On the first activation OnEnable runs before Start. The started flag keeps that call
        // from running the session, so Start alone decides through runSessionOnStart.
        if (started)
        {
            if (managedSessionOnEnableAndDisable && statusBeforeDisable == ARSessionStatus.Started)
            {
                RunSession();
            }
        }
    }
    void OnDisable()
    {
        if (managedSessionOnEnableAndDisable)
        {
            statusBeforeDisable = SessionStatus;
            PauseSession();
        }
    }
    public void Start()
    {
        if (runSessionOnStart)
        {
            RunSession();
        }
        started = true;
    }
    /// <summary>
    /// Recreates the default plane when the current one is removed from a gyro-only
    /// TrackableManager. Other handlers, and removals while another manager type is active, are
    /// ignored. The new plane appears only if tracking is still active.
    /// </summary>
    protected void OnTrackableEventHandlerRemoved(TrackableEventHandler trackableEventHandler)
    {
        if (OnlyGyroTrackableManager.MainOnlyGyro != null)
        {
            if (useDefaultPlane)
            {
                if (defaultPlane != null)
                {
                    if (trackableEventHandler == defaultPlane)
                    {
                        defaultPlane = null;
                        CheckIfInstantiatePlane();
                    }
                }
            }
        }
    }
    //--------------------------------------------------------------------------
    public static event Action<ARSessionStatus> SessionStatusChanged = delegate { };
    public static event Action SessionStarted;
    public static event Action SessionPaused;
    public static event Action SessionUpdate;
    public static event Action SessionStoped;
    public static event Action PermissionUpdated = delegate { };
    public static event Action<ARTrackingStatus> TrackingStatusChanged;
    //--------------------------------------------------------------------------
    private void OnSessionStatusChange()
    {
        switch (SessionStatus)
        {
            default:
                break;
            case ARSessionStatus.Started:
                {
                    Debug.Log(" OnlyGyroAr Started");
                    TrackingStatus = ARTrackingStatus.Tracking;
                    if (SessionStarted != null)
                    {
                        SessionStarted();
                    }
                }
                break;
            case ARSessionStatus.Paused:
                {
                    Debug.Log(" OnlyGyroAr Paused");
                    TrackingStatus = ARTrackingStatus.LostTracking;
                    if (SessionPaused != null)
                    {
                        SessionPaused();
                    }
                }
                break;
            case ARSessionStatus.Stoped:
                {
                    Debug.Log(" OnlyGyroAr Stoped");
                    TrackingStatus = ARTrackingStatus.NotTracking;
                    if (SessionStoped != null)
                    {
                        SessionStoped();
                    }
                }
                break;
            // Starting only logs and leaves TrackingStatus as it was.
            case ARSessionStatus.Starting:
                {
                    Debug.Log(" OnlyGyroAr Starting");
                }
                break;
        }
    }
    protected void OnTrackingStatusChange()
    {
    }
    protected void OnTrackingStatusChanged()
    {
        if (TrackingStatus == ARTrackingStatus.Tracking)
        {
            CheckIfInstantiatePlane();
        }
    }

    #region Methods  ---------------------------------------------
    //--------------------------------------------------------------------------
    protected void RunSession()
    {
        // At most one permission coroutine runs: any previous one is stopped before a new one
        // starts. The coroutine only waits 15 seconds.
        if (permissionCoroutine != null)
        {
            StopCoroutine(permissionCoroutine);
        }

        permissionCoroutine = StartCoroutine(CheckAndAskPermissions());

        if (!HasCameraPermisison)
        {
            SessionStatus = ARSessionStatus.Starting;
        }
        else
        {
            // ChangeSleepTimeout gets true here and false in PauseSession. LoadXRType invokes the
            // callback before returning, so the status reaches Started within this call; the guard
            // avoids raising the Started events twice.
            AppSettingManager.Main.ChangeSleepTimeout(true);
            System.Action callback = () =>
            {
                if (SessionStatus != ARSessionStatus.Started)
                {
                    SessionStatus = ARSessionStatus.Started;
                }
            };
            XRLoaderSystemManager.main.LoadXRType(XRType.CardboardMagicWindow, callback);
        }
    }
    public void PauseSession(bool setStopStatus = false, bool stopCoroutine = true)
    {
        if (stopCoroutine)
        {
            if (permissionCoroutine != null)
            {
                StopCoroutine(permissionCoroutine);
            }

        }

        // The null checks let pausing run during teardown, when OnDisable can be called after
        // these managers are gone.
        if (AppSettingManager.Main != null)
        {
            AppSettingManager.Main.ChangeSleepTimeout(false);
        }

        if (XRLoaderSystemManager.main != null)
        {
            XRLoaderSystemManager.main.StopLoadedXRType();
        }

        Debug.Log("Stop loaded XR");

        // setStopStatus picks Stoped (tracking becomes NotTracking) over the default Paused
        // (LostTracking).
        if (!setStopStatus)
        {
            SessionStatus = ARSessionStatus.Paused;
        }
        else
        {
            SessionStatus = ARSessionStatus.Stoped;
        }
    }
    public void ResetSessionAndRerun()
    {
        // Goes Stoped then Started, so tracking moves from NotTracking to Tracking and the default
        // plane is recreated.
        PauseSession(true);
        RunSession();
    }
    protected void CheckIfInstantiatePlane()
    {
        if (useDefaultPlane)
        {
            if (TrackingStatus == ARTrackingStatus.Tracking)
            {
                // Any existing default plane is destroyed and replaced, so each switch into
                // Tracking yields a fresh plane at planeOffset with identity rotation and unit
                // scale.
                if (defaultPlane != null)
                {
                    defaultPlane.DestroyTrackableEventHandler();
                    defaultPlane = null;
                }
                if (defaultPlane == null)
                {
                    defaultPlane = Instantiate(defaultPlanePrefab.gameObject, transform).GetComponent<TrackableEventHandler>();
                    defaultPlane.transform.localPosition = planeOffset;
                    defaultPlane.transform.localRotation = Quaternion.identity;
                    defaultPlane.transform.localScale = Vector3.one;
                }
            }
        }
    }
    private IEnumerator CheckAndAskPermissions()
    {
        yield return new WaitForSeconds(15f);
    }
    //--------------------------------------------------------------------------
    public static bool HasCameraPermisison
    {
        get
        {
            return true;
        }
    }

    #endregion ---------------------------------------------
}
