/*
 * Simulates an AR session without real tracking. It holds a session status and a tracking status,
 * and every change raises static events. Setting SessionStatus runs OnSessionStatusChange, which
 * maps Started, Paused and Stoped to Tracking, LostTracking and NotTracking and raises the
 * matching session event. When tracking becomes Tracking and useDefaultPlane is on, a fresh
 * default plane is spawned. Start runs the session if runSessionOnStart is set, OnDisable and
 * OnEnable pause and resume it, and a removed default plane is replaced.
 */
using LorlaRo.Common;
using System;
using UnityEngine;

public class FakeArSystem : MonoBehaviour
{
    public static FakeArSystem main;

    [Header("FakeArSystem")]
    public bool runSessionOnStart = true;
    public bool managedSessionOnEnableAndDisable = true;

    [Header("Status")]
    [Header("SessionStatus")]
    [SerializeField]
    private ARSessionStatus _arSessionStatus;
    public static event Action<ARSessionStatus> SessionStatusChanged = (q) => { };
    /// <summary>
    /// These four have no empty default handler and are raised with ?.Invoke; SessionStatusChanged
    /// has one and is called directly.
    /// </summary>
    public static event Action SessionStarted;
    public static event Action SessionPaused;
    public static event Action SessionUpdate;
    public static event Action SessionStoped;
    private ARSessionStatus statusBeforeDisable;
    public ARSessionStatus SessionStatus
    {
        get { return _arSessionStatus; }
        private set
        {
            // The field is written before the handler runs, so OnSessionStatusChange sees the new
            // status. SessionStatusChanged fires only after the tracking status and its events
            // have already changed.
            _arSessionStatus = value;
            OnSessionStatusChange();
            SessionStatusChanged(_arSessionStatus);
        }
    }
    public bool IsStarted
    {
        get
        {
            return SessionStatus == ARSessionStatus.Started;
        }
    }

    [Header("TrackingStatus")]
    [SerializeField]
    private ARTrackingStatus _trackingStatus;
    public static event Action<ARTrackingStatus> TrackingStatusChanged;
    public ARTrackingStatus TrackingStatus
    {
        get { return _trackingStatus; }
        private set
        {
            _trackingStatus = value;
            OnTrackingStatusChange();
            TrackingStatusChanged?.Invoke(_trackingStatus);
            // Runs after TrackingStatusChanged subscribers, so any default plane is spawned after
            // they have reacted.
            OnTrackingStatusChanged();
        }
    }


    [Header("DefaultPlane")]
    public bool useDefaultPlane = false;
    public Vector3 planeOffset = Vector3.forward * 1.5f;
    public TrackableEventHandler defaultPlanePrefab;
    public TrackableEventHandler defaultPlane;
    private bool started = false;

    [Header("Editor")]
    public bool setTrackingStatus;
    public ARTrackingStatus arTrackingStatusToSetInEditor;

    #region UnityFunctions

    #region TrackingMethod

    protected void OnValidate()
    {
        // Inspector hook: ticking setTrackingStatus applies arTrackingStatusToSetInEditor once and
        // clears the tick again.
        if (setTrackingStatus)
        {
            TrackingStatus = arTrackingStatusToSetInEditor;
            setTrackingStatus = false;
        }
    }
    public void Awake()
    {
        // The last instance to wake becomes main.
        main = this;
        TrackableManager.TrackableEventHandlerRemoved += OnTrackableEventHandlerRemoved;
    }


    public void OnDestroy()
    {
        TrackableManager.TrackableEventHandlerRemoved -= OnTrackableEventHandlerRemoved;
    }
    public void OnEnable()
    {
        // Before Start has run, the first enable leaves the session to Start.
        if (started)
        {
            if (managedSessionOnEnableAndDisable)
            {
                if (statusBeforeDisable == ARSessionStatus.Started)
                {
                    RunSession();
                }
            }
        }
    }
    private void OnDisable()
    {
        if (managedSessionOnEnableAndDisable)
        {
            // Saved so that OnEnable resumes only a session that was Started; a paused or stopped
            // session stays that way after re-enabling.
            statusBeforeDisable = SessionStatus;
            PauseSession(false);
        }
    }

    /// <summary>
    /// Init session
    /// </summary>
    public void Start()
    {
        if (runSessionOnStart)
        {
            RunSession();
        }
        started = true;
    }
    protected void OnTrackableEventHandlerRemoved(TrackableEventHandler trackableEventHandler)
    {
        if (FakeTrackableManager.MainFake != null)
        {
            // Only removal of the current default plane counts; the call below spawns a
            // replacement only if tracking is still on.
            if (useDefaultPlane && defaultPlane != null && trackableEventHandler == defaultPlane)
            {
                defaultPlane = null;
                CheckIfInstantiatePlane();
            }
        }
    }
    #endregion


    /// <summary>
    /// OnArSessionStatus change
    /// </summary>
    private void OnSessionStatusChange()
    {
        // Starting changes no tracking status; any status not listed here does nothing.
        switch (SessionStatus)
        {
            case ARSessionStatus.Started:
                {
                    Debug.Log(" Fake Started");
                    TrackingStatus = ARTrackingStatus.Tracking;
                    SessionStarted?.Invoke();
                    return;
                }
            case ARSessionStatus.Paused:
                {
                    Debug.Log(" Fake Paused");
                    TrackingStatus = ARTrackingStatus.LostTracking;
                    SessionPaused?.Invoke();
                    return;
                }
            case ARSessionStatus.Stoped:
                {
                    Debug.Log(" Fake Stoped");
                    TrackingStatus = ARTrackingStatus.NotTracking;
                    SessionStoped?.Invoke();
                    return;
                }
            case ARSessionStatus.Starting:
                {
                    Debug.Log(" Fake Starting");
                    return;
                }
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
    protected void RunSession()
    {
        // The sleep-timeout call happens on every run, but the status and its events change only
        // when the session was not already Started.
        SingletonOver<AppSettingManager>.Main.ChangeSleepTimeout(true, true);
        if (SessionStatus != ARSessionStatus.Started)
        {
            SessionStatus = ARSessionStatus.Started;
        }
    }

    /// <summary>
    /// Pausing a session means it would no longer track. With setStopStatus the status becomes Stoped instead of Paused.
    /// </summary>
    public void PauseSession(bool setStopStatus = false, bool stopCoroutine = true)
    {
        if(SingletonOver<AppSettingManager>.Main != null) { 
            SingletonOver<AppSettingManager>.Main.ChangeSleepTimeout(false, true); 
        }
            // The setter has no equality check, so pausing an already paused session raises every
            // event again.
            if (!setStopStatus)
            {
                SessionStatus = ARSessionStatus.Paused;
            }
            else
            {
                SessionStatus = ARSessionStatus.Stoped;
            }
    }
    /// <summary>
    /// session will fully stop (status becomes Stoped) and then run again
    /// </summary>
    public void ResetSessionAndRerun()
    {
        // Forcing Stoped first means RunSession sees a status other than Started, so Started and
        // its events fire again even if the session was running.
        PauseSession(true);
        RunSession();
    }


    /// <summary>
    /// instantiate fake plane in bottow of iphone (represent ground)
    /// </summary>
    protected void CheckIfInstantiatePlane()
    {
        // While tracking, each call destroys any existing plane and spawns a new one rather than
        // keeping it.
        if (useDefaultPlane && TrackingStatus == ARTrackingStatus.Tracking)
        {
            if (defaultPlane != null)
            {
                defaultPlane.DestroyTrackableEventHandler();
                defaultPlane = null;
            }

            if (defaultPlane == null)
            {
                // Spawned as a child of this object at planeOffset (1.5 units forward by default),
                // with identity rotation and unit scale.
                defaultPlane = Instantiate(defaultPlanePrefab.gameObject, transform).GetComponent<TrackableEventHandler>();
             
                defaultPlane.transform.localPosition = planeOffset;
                defaultPlane.transform.localRotation = Quaternion.identity;
                defaultPlane.transform.localScale = Vector3.one;
            }
        }
    }



    #endregion
}
