/*
 * Base for components tied to one trackable, by default the one on the same object. It turns
 * MarkerManager's global found and lost events into calls about that trackable alone.
 */
using UnityEngine;

public abstract class MarkerListener : MonoBehaviour
{
    [Header("MarkerListener")]
    public TrackableEventHandler trackableEventHandler;

    protected abstract void OnMarkerFound();
    protected abstract void OnMarkerLost();

    protected virtual void OnValidate()
    {
        if (trackableEventHandler == null)
        {
            trackableEventHandler = GetComponent<TrackableEventHandler>();
        }
    }

    protected virtual void Awake()
    {
        // Repeats the OnValidate lookup at runtime, for instances whose reference was never set in
        // the editor.
        if (trackableEventHandler == null)
        {
            trackableEventHandler = GetComponent<TrackableEventHandler>();
        }
        MarkerManager.MarkerFound += OnMarkerFoundListener;
        MarkerManager.MarkerLost += OnMarkerLostListener;
    }

    protected void OnDestroy()
    {
        MarkerManager.MarkerFound -= OnMarkerFoundListener;
        MarkerManager.MarkerLost -= OnMarkerLostListener;
    }

    /// <summary>
    /// A found event for any other trackable calls OnAnotherMarkerFound, which does nothing by
    /// default; lost events for other trackables are ignored.
    /// </summary>
    protected virtual void OnMarkerFoundListener(TrackableEventHandler handler)
    {
        if (trackableEventHandler == handler)
        {
            OnMarkerFound();
        }
        else
        {
            OnAnotherMarkerFound();
        }
    }

    protected virtual void OnMarkerLostListener(TrackableEventHandler handler)
    {
        if (trackableEventHandler == handler)
        {
            OnMarkerLost();
        }
    }


    protected virtual void OnAnotherMarkerFound()
    {

    }
}
