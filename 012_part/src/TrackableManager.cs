/*
 * Keeps the list of registered trackable handlers and offers counts, type-filtered queries and
 * bulk removal. Handlers join through RegisterTrackableEventHandler and leave through
 * UnregisterTrackableEventHandler. Each of these calls a virtual hook for subclasses before
 * raising a static event. The Remove methods take handlers out of the list and then call
 * DestroyTrackableEventHandler on them. main is a single static instance that subclasses assign.
 */
using System.Collections.Generic;
using UnityEngine;
using LorlaRo.Core;
using System;

public abstract class TrackableManager : MonoBehaviour
{
    public static TrackableManager main;

    [Header("TrackableEventHandlers")]
    [SerializeField]
    protected List<TrackableEventHandler> trackableEventHandlers = new List<TrackableEventHandler>();
    public int TrackableCount
    {
        get
        {
            return trackableEventHandlers.Count;
        }
    }
    public bool ExitsAnyTrackable
    {
        get
        {
            return TrackableCount != 0;
        }
    }
    /// <summary>
    /// Builds a filtered list on every read, so each access is a pass over all handlers.
    /// </summary>
    public int PlanesCount
    {
        get
        {
            return GetPlaneTrackableEventHandlers().Count;
        }
    }
    public bool ExitsAnyPlane
    {
        get
        {
            return PlanesCount != 0;
        }
    }
    public virtual bool ShowPlane { get; set; }
    public virtual bool ShowPoints { get; set; }
    public virtual bool ShowFace { get; set; }

    bool hideDebug = true;

    public static event Action TrackablesUpdated;
    #region Register ---------------------------------------------
    //--------------------------------------------------------------------------
    public static event TrackableEventDelegate TrackableEventHandlerAdded = delegate { };
    /// <summary>
    /// Duplicates are ignored: a handler already in the list does not trigger the hook or the event
    /// again.
    /// </summary>
    public void RegisterTrackableEventHandler(TrackableEventHandler trackableEventHandler)
    {
        if (!trackableEventHandlers.Contains(trackableEventHandler))
        {
            trackableEventHandlers.Add(trackableEventHandler);
            OnTrackableEventHandlerAdded(trackableEventHandler);
            TrackableEventHandlerAdded(trackableEventHandler);
        }
    }
    public static event TrackableEventDelegate TrackableEventHandlerRemoved = delegate { };
    /// <summary>
    /// The hook and TrackableEventHandlerRemoved are raised even when the handler was not in the
    /// list, and a null argument is passed on as is.
    /// </summary>
    public void UnregisterTrackableEventHandler(TrackableEventHandler trackableEventHandler)
    {
        if (trackableEventHandler != null)
        {
            if (!hideDebug)
                Debug.Log("UnregisterTrackableEventHandler " + trackableEventHandler.TrackableId);
        }

        if (trackableEventHandlers.Contains(trackableEventHandler))
        {
            trackableEventHandlers.Remove(trackableEventHandler);
        }
        OnTrackableEventHandlerRemoved(trackableEventHandler);
        TrackableEventHandlerRemoved(trackableEventHandler);
    }
    protected virtual void OnTrackableEventHandlerAdded(TrackableEventHandler trackableEventHandler)
    {
    }
    protected virtual void OnTrackableEventHandlerRemoved(TrackableEventHandler trackableEventHandler)
    {
    }
    //--------------------------------------------------------------------------

    protected virtual void CallTrackablesUpdatedEvent()
    {
        if (TrackablesUpdated != null)
        {
            TrackablesUpdated();
        }
    }

    #endregion ---------------------------------------------

    #region Methods ---------------------------------------------
    /// <summary>
    /// Removes the handler from the list before destroying it, and ignores handlers that are not
    /// registered; no removal event is raised here.
    /// </summary>
    public virtual void RemoveTrackable(TrackableEventHandler trackableEventHandler)
    {
        if (!hideDebug)
            Debug.Log("RemoveTrackableUserAnchor");
        if (trackableEventHandlers.Contains(trackableEventHandler))
        {
            trackableEventHandlers.Remove(trackableEventHandler);
            trackableEventHandler.DestroyTrackableEventHandler();
        }
    }
    public virtual void RemoveAll()
    {
        // Iterates over a copy because destroying a handler may alter the original list. Null
        // entries are skipped by the loop and dropped by the final Clear, which leaves the list
        // empty in every case.
        if (trackableEventHandlers != null && trackableEventHandlers.Count != 0)
        {
            List<TrackableEventHandler> auxlist = new List<TrackableEventHandler>(trackableEventHandlers);
            foreach (var trackableEventHandler in auxlist)
            {
                if (trackableEventHandler != null)
                {
                    trackableEventHandlers.Remove(trackableEventHandler);
                    trackableEventHandler.DestroyTrackableEventHandler();
                }
            }
        }
        trackableEventHandlers.Clear();
    }
    /// <summary>
    /// With less false, removes handlers of trackableType; with less true, removes every other
    /// type. For example, RemoveAll(ArTrackableType.Plane, true) keeps only planes. Iterates over a
    /// copy, as RemoveAll does.
    /// </summary>
    public virtual void RemoveAll(ArTrackableType trackableType, bool less = false)
    {
        List<TrackableEventHandler> auxlist = new List<TrackableEventHandler>(trackableEventHandlers);
        foreach (var trackableEventHandler in auxlist)
        {
            if (less == false)
            {
                if (trackableEventHandler.ArTrackableType == trackableType)
                {
                    trackableEventHandlers.Remove(trackableEventHandler);
                    trackableEventHandler.DestroyTrackableEventHandler();
                }
            }
            else
            {
                if (trackableEventHandler.ArTrackableType != trackableType)
                {
                    trackableEventHandlers.Remove(trackableEventHandler);
                    trackableEventHandler.DestroyTrackableEventHandler();
                }
            }
        }
    }
    public virtual void RemoveAllPlanes()
    {
        List<TrackableEventHandler> auxlist = new List<TrackableEventHandler>(trackableEventHandlers);
        foreach (var trackableEventHandler in auxlist)
        {
            if (trackableEventHandler.ArTrackableType == ArTrackableType.Plane)
            {
                trackableEventHandlers.Remove(trackableEventHandler);
                trackableEventHandler.DestroyTrackableEventHandler();
            }
        }
    }
    public virtual List<TrackableEventHandler> GetPlaneTrackableEventHandlers()
    {
        List<TrackableEventHandler> planeTrackableEventHandlers = new List<TrackableEventHandler>();
        foreach (var tr in trackableEventHandlers)
        {
            if (tr.ArTrackableType == ArTrackableType.Plane)
            {
                planeTrackableEventHandlers.Add(tr);
            }
        }
        return planeTrackableEventHandlers;
    }
    /// <summary>
    /// The base version logs and returns null; callers get an anchor only from a subclass override.
    /// </summary>
    public virtual TrackableEventHandler CreateNewTrackableUserAnchor(Vector3 anchorPos, Quaternion anchorRot)
    {
        Debug.Log("CreateTrackableUserAnchor");
        return null;
    }
    /// <summary>
    /// Like GetPlaneTrackableEventHandlers, each query returns a new list the caller can change
    /// without touching the registry.
    /// </summary>
    public virtual List<TrackableEventHandler> GetUserAnchorTrackableEventHandlers()
    {
        List<TrackableEventHandler> trackableEventHandlerList = new List<TrackableEventHandler>();
        foreach (var tr in trackableEventHandlers)
        {
            if (tr.ArTrackableType == ArTrackableType.Anchor)
            {
                trackableEventHandlerList.Add(tr);
            }
        }
        return trackableEventHandlerList;
    }
    public virtual List<TrackableEventHandler> GetFacesTrackableEventHandlers()
    {
        List<TrackableEventHandler> trackableEventHandlerList = new List<TrackableEventHandler>();
        foreach (var tr in trackableEventHandlers)
        {
            if (tr.ArTrackableType == ArTrackableType.Face)
            {
                trackableEventHandlerList.Add(tr);
            }
        }
        return trackableEventHandlerList;
    }
    #endregion ---------------------------------------------
}
