/*
 * Gathers the found and lost events of every TrackableEventHandler in the scene into static
 * events, keeping a list of found markers, a count and the last marker found. Start subscribes to
 * all handlers at once if AR has already started, or waits for ArManager.ArStart to do so. Each
 * count assignment raises ZeroMarkerFounds or NotZeroMarkerFounds. UpdateTrackableEvenHandlers
 * rescans the scene and moves the subscriptions from the old set of handlers to the new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkerManager : MonoBehaviour
{
    public delegate void OneMarkerEvent(TrackableEventHandler trackableEventHandler);
    public delegate void MarkerCountEvent();
    public static event OneMarkerEvent MarkerFound;
    public static event OneMarkerEvent MarkerLost;
    public static event MarkerCountEvent ZeroMarkerFounds;
    public static event MarkerCountEvent NotZeroMarkerFounds;

    public static MarkerManager main;
    [Header("All Trackable")]
    [SerializeField] TrackableEventHandler[] trackableEvenHandlers;

    /// <summary>
    /// Inspector toggle: ticking it makes OnValidate fill the array with every handler in the
    /// scene, and then it unticks itself.
    /// </summary>
    public bool updateTrackableEvenHandlers = false;

    [Header("Detected")]
    [SerializeField]
    private List<TrackableEventHandler> _markersFound = new List<TrackableEventHandler>();
    [Header("Count")]
    [SerializeField] protected int _markersFoundCount = 0;
    [SerializeField] private TrackableEventHandler _lastMarkerFound = null;

    public int MarkersFoundCount
    {
        get
        {
            return _markersFoundCount;
        }
        // Raises one of the two count events on every assignment, even an unchanged one, such as
        // ResetAll setting 0 while the count is already 0.
        private set
        {
            _markersFoundCount = value;
            if (_markersFoundCount == 0)
            {
                // These events have no default handler, so null means no subscribers.
                if (ZeroMarkerFounds != null)
                {
                    ZeroMarkerFounds();
                }
            }
            else
            {
                if (NotZeroMarkerFounds != null)
                {
                    NotZeroMarkerFounds.Invoke();
                }
            }
        }
    }
    public List<TrackableEventHandler> MarkersFound
    {
        get
        {
            return _markersFound;
        }

        private set
        {
            _markersFound = value;
        }
    }
    public TrackableEventHandler LastMarkerFound
    {
        get
        {
            return _lastMarkerFound;
        }

        private set
        {
            _lastMarkerFound = value;
        }
    }

    private void OnValidate()
    {
        if (updateTrackableEvenHandlers)
        {
            trackableEvenHandlers = FindObjectsOfType<TrackableEventHandler>();
            updateTrackableEvenHandlers = false;
        }
    }

    private void Awake()
    {
        main = this;
    }

    private void Start()
    {
        if (ArManager.main == null || !ArManager.main.IsArStarted)
        {
            // Defers the scan until AR is running; the subscription is not removed after it fires,
            // so each later ArStart rescans the scene.
            ArManager.ArStart += OnArStarted;
        }
        else
        {
            UpdateTrackableEvenHandlers();
        }
    }

    protected void OnDestroy()
    {
        ArManager.ArStart -= OnArStarted;
        // Removes the handlers' references to this manager before it goes away.
        foreach (TrackableEventHandler trackableEventHandler in trackableEvenHandlers)
        {
            trackableEventHandler.TrackableFound -= OnMarkerFound;
            trackableEventHandler.TrackableLost -= OnMarkerLost;
        }
    }

    private void OnArStarted()
    {
        UpdateTrackableEvenHandlers();
    }

    /// <summary>
    /// A handler is listed only once. The found event is raised before LastMarkerFound is updated,
    /// so listeners still see the previous marker there.
    /// </summary>
    protected void OnMarkerFound(TrackableEventHandler trackableEventHandler)
    {
        if (!MarkersFound.Contains(trackableEventHandler))
        {
            MarkersFound.Add(trackableEventHandler);
        }
        MarkersFoundCount++;
        if (MarkerFound != null)
        {
            MarkerFound(trackableEventHandler);
        }
        LastMarkerFound = trackableEventHandler;
    }

    protected void OnMarkerLost(TrackableEventHandler trackableEventHandler)
    {
        // Only a marker in the found list lowers the count, and the count never goes below zero.
        if (MarkersFound.Contains(trackableEventHandler))
        {
            MarkersFound.Remove(trackableEventHandler);
            if (MarkersFoundCount > 0)
            {
                MarkersFoundCount--;
            }
        }

        if (MarkerLost != null)
        {
            MarkerLost(trackableEventHandler);
        }
    }

    /// <summary>
    /// Sets the count first, which raises ZeroMarkerFounds while the list still holds the old
    /// markers. LastMarkerFound is kept unless evenLast is true.
    /// </summary>
    public void ResetAll(bool evenLast = false)
    {
        MarkersFoundCount = 0;
        MarkersFound.Clear();
        if (evenLast)
        {
            LastMarkerFound = null;
        }
    }

    /// <summary>
    /// Unsubscribes the previous set before rescanning, so handlers that are still present are not
    /// subscribed twice. FindObjectsOfType returns only active objects, so inactive handlers are
    /// left out.
    /// </summary>
    public void UpdateTrackableEvenHandlers()
    {
        if (trackableEvenHandlers.Length != 0)
        {
            foreach (TrackableEventHandler trackableEventHandler in trackableEvenHandlers)
            {
                trackableEventHandler.TrackableFound -= OnMarkerFound;
                trackableEventHandler.TrackableLost -= OnMarkerLost;
            }
        }
        trackableEvenHandlers = FindObjectsOfType<TrackableEventHandler>();
        if (trackableEvenHandlers.Length != 0)
        {
            foreach(TrackableEventHandler trackableEventHandler in trackableEvenHandlers)
            {
                trackableEventHandler.TrackableFound += OnMarkerFound;
                trackableEventHandler.TrackableLost += OnMarkerLost;
            }
        }
    }
}
