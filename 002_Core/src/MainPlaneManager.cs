/*
 * Abstract base for a component that owns the current main plane, published through the static
 * main field. Setting Status calls the subclass's OnStatusChange with whether the value changed.
 * When it did change, MainPlaneStatusChanging is raised first, then MainPlaneStatusChanged. The
 * first set after an instance becomes main always counts as a change. Height, MainPlaneCollider
 * and PlaneCenterPoint read from the transform, the shadowPlane reference and
 * lastPlaneCenterPoint.
 */
using LorlaRo.Common;
using System;
using UnityEngine;

public abstract class MainPlaneManager : MonoBehaviour
{
    public static MainPlaneManager main;

    [Header("MainArPlaneManager")]
    public bool setMainOnAwake = true;

    public bool setStatusOnStart = true;

    protected bool isFirstSet = true;

    [SerializeField]
    protected bool isMainEditor;

    [Header("Status")]
    [SerializeField]
    protected MainPlaneStatus _status;

    public MainPlaneStatus startStatus;

    [Header("Unsetted")]
    public float defaultHeight = 1.6f;

    [Header("PlaneDetectingShadowsBehaviour")]
    public PlaneDetectingShadowsBehaviour shadowPlane;

    [Header("PlaneStartPoint")]
    [SerializeField]
    protected Vector3 lastPlaneCenterPoint;
    public Vector3 tempPlaneCenterPoint;

    public MainPlaneStatus Status
    {
        get { return _status; }
        protected set
        {
            MainPlaneStatus oldValue = _status;
            _status = value;

            // isFirstSet makes the first assignment report a change even when the new value equals
            // the current _status, so listeners always receive an initial status.
            bool stateChanged = isFirstSet ? true : (oldValue != _status);
            OnStatusChange(stateChanged);
            isFirstSet = false;

            if (stateChanged)
            {
                MainPlaneStatusChanging(_status);
                MainPlaneStatusChanged(_status);
            }
        }
    }

    /// <summary>
    /// Static, so listeners need no reference to the current instance; the empty lambdas let the
    /// events be invoked without a null check.
    /// </summary>
    public static event Action<MainPlaneStatus> MainPlaneStatusChanging = (s) => { };
    public static event Action<MainPlaneStatus> MainPlaneStatusChanged = (s) => { };

    protected abstract void OnStatusChange(bool changed);

    public float Height
    {
        get
        {
            // Reads the world y of this object's transform, not defaultHeight.
            return transform.position.y;
        }
    }

    public Collider MainPlaneCollider
    {
        // Requires shadowPlane to be assigned.
        get { return shadowPlane.mainPlaneCollider; }
    }

    public Vector3 PlaneCenterPoint
    {
        get { return lastPlaneCenterPoint; }
    }



    protected virtual void Awake()
    {
        if (setMainOnAwake)
        {
            isFirstSet = true;
            main = this;
        }
    }

    protected virtual void OnDestroy()
    {

    }

    protected virtual void Update()
    {

    }

    protected virtual void SetThisAsMain()
    {
        if (main != this)
        {
            // Becoming main resets isFirstSet, so the next Status set notifies listeners even if
            // the value is unchanged.
            isFirstSet = true;
            main = this;
        }
    }

    protected virtual void RemoveThisFromMain()
    {
        // Clears main only while it still points here, so a newer instance that took over is not
        // dropped.
        if (main == this)
        {
            main = null;
        }
    }


    public virtual void PrepareAndStartDetection()
    {

    }

}
