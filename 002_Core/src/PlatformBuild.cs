using System.Collections.Generic;

/// <summary>
/// Values are explicit and skip 2, so stored data keeps its meaning; never reuse a number.
/// </summary>
public enum PlatformBuild
{
    Android = 0,
    iOS = 1,
    SelderexLiveBroadcaster = 3,
    SelderexLiveBroadcaster_FaceApp = 4,
    Standalone = 5,
    WebGL_NotLive = 6,
    None = 99,
}
/// <summary>
/// This is used to add specific data (the data that is a string) to each platform
/// </summary>
public struct PlarformData
{
    public List<PlatformBuild> platforms;
    public string data;
}
