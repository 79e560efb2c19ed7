/*
 * Live user counts for a land: a total plus per-event counts for its geolocalized and virtual
 * events.
 */
using System;

[Serializable]
public struct OverLiveEventUserCounts
{
    public string eventId;
    public int userCount;
}

[Serializable]
public struct OverLiveLandEventsUserCounts
{
    public int totalUserCount;
    public OverLiveEventUserCounts geolocalizedCount;
    public OverLiveEventUserCounts virtualCount;
}
