using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Like MarkerListener, but matches against a list; a handler listed twice is still reported once
/// per event.
/// </summary>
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

    protected void OnMarkerFoundListener(TrackableEventHandler teh)
    {
        if (trackableEventHandlers.Contains(teh))
        {
            OnMarkerFound(teh);
        }
        else
        {
            OnNotInListMarkerFound(teh);
        }
    }

    protected void OnMarkerLostListener(TrackableEventHandler teh)
    {
        if (trackableEventHandlers.Contains(teh))
        {
            OnMarkerLost(teh);
        }
    }

    protected abstract void OnMarkerFound(TrackableEventHandler teh);
    protected abstract void OnNotInListMarkerFound(TrackableEventHandler teh);
    protected abstract void OnMarkerLost(TrackableEventHandler teh);
}
