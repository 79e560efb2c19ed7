/// <summary>
/// Callback type that takes the TrackableEventHandler instance as its only argument.
/// </summary>
public delegate void TrackableEventDelegate(TrackableEventHandler trackableEventHandler);
