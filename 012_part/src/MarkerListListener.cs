/*
 * Base for components that follow a chosen set of trackables. It listens to MarkerManager's global
 * found and lost events and routes each one to the subclass depending on whether the handler is in
 * trackableEventHandlers.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MarkerListListener : MonoBehaviour
{
    public List<TrackableEventHandler> trackableEventHandlers = new List<TrackableEventHandler>();

    protected void Awake()
    {
        MarkerManager.MarkerFound += OnMarkerFoundListener;
        MarkerManager.MarkerLost += OnMarkerLostListener;
    }

    protected void OnDestroy()
    {
        MarkerManager.MarkerFound -= OnMarkerFoundListener;
        MarkerManager.MarkerLost -= OnMarkerLostListener;
    }

    /// <summary>
    /// A found marker outside the list still reaches the subclass, through OnNotInListMarkerFound.
    /// </summary>
    protected void OnMarkerFoundListener(TrackableEventHandler trackableEventHandler)
    {
        if (trackableEventHandlers.Contains(trackableEventHandler))
        {
            OnMarkerFound(trackableEventHandler);
        }
        else
        {
            OnNotInListMarkerFound(trackableEventHandler);
        }
    }

    /// <summary>
    /// Lost events for handlers outside the list are dropped.
    /// </summary>
    protected void OnMarkerLostListener(TrackableEventHandler trackableEventHandler)
    {
        if (trackableEventHandlers.Contains(trackableEventHandler))
        {
            OnMarkerLost(trackableEventHandler);
        }
    }

    protected abstract void OnMarkerFound(TrackableEventHandler trackableEventHandler);
    protected abstract void OnNotInListMarkerFound(TrackableEventHandler trackableEventHandler);
    protected abstract void OnMarkerLost(TrackableEventHandler trackableEventHandler);
}
