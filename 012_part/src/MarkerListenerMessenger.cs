/*
 * Relays one trackable's found and lost events as OnMarkerFound and OnMarkerLost messages to every
 * script on this object, but only while this component is enabled.
 */
using UnityEngine;

public class MarkerListenerMessenger : MonoBehaviour
{
    public TrackableEventHandler trackableEvenHandler;

    private void OnValidate()
    {
        // In the editor, fills the reference from the nearest TrackableEventHandler on this object
        // or one of its parents.
        if(!trackableEvenHandler && GetComponentInParent<TrackableEventHandler>())
        {
            trackableEvenHandler = GetComponentInParent<TrackableEventHandler>();
        }
    }

    private void OnEnable() {
        // The reference must be set by the time the component is enabled; subscriptions last from
        // OnEnable until OnDisable.
        trackableEvenHandler.TrackableFound += _OnMarkerFound;
        trackableEvenHandler.TrackableLost += _OnMarkerLost;
    }

    private void OnDisable() {
        trackableEvenHandler.TrackableFound -= _OnMarkerFound;
        trackableEvenHandler.TrackableLost -= _OnMarkerLost;
    }

    private void _OnMarkerFound(TrackableEventHandler trackableEventHandler)
    {
        // DontRequireReceiver keeps SendMessage quiet when no script on the object defines the
        // method.
        gameObject.SendMessage("OnMarkerFound", trackableEventHandler, SendMessageOptions.DontRequireReceiver);
    }

    private void _OnMarkerLost(TrackableEventHandler trackableEventHandler)
    {
        gameObject.SendMessage("OnMarkerLost", trackableEventHandler, SendMessageOptions.DontRequireReceiver);

    }
}
