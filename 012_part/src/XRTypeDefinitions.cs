/// <summary>
/// Enumerations for the XR mode, the AR backend, trackable and hit-test kinds, tracking, session
/// and device-load states, occlusion and depth quality levels, pose-update timing, and fake-AR
/// camera states. Every member has an explicit integer, so reordering lines keeps each member's
/// value, while renumbering one changes what an integer cast to that enum means.
/// </summary>
public enum XRType
{
    None               = 0,
    AR                 = 1,
    CardboardMagicWindow = 2,
}

/// <summary>
/// None is 0, so an uninitialized field of this type means no backend.
/// </summary>
public enum ArSystem
{
    None        = 0,
    Vuforia     = 1,
    ArCore      = 2,
    ArKit       = 3,
    OnlyGyroAr  = 4,
    ArFoundation = 5,
    FakeAr      = 6,
    ClipApp     = 7,
}

/// <summary>
/// There is no None member, so a default value of this type is Image.
/// </summary>
public enum ArTrackableType
{
    Image                  = 0,
    Plane                  = 1,
    Point                  = 2,
    Anchor                 = 3,
    PlaneAnchorPoint       = 4,
    Face                   = 5,
}

public enum ArTrackableHitType
{
    None                   = 0,
    All                    = 1,
    PlaneWithinPolygon     = 2,
    PlaneWithinBounds      = 3,
    PlaneWithinInfinity    = 4,
    PlaneEstimated         = 5,
    Planes                 = 6,
    Image                  = 7,
    Point                  = 8,
    Face                   = 9,
}

public enum ARTrackingStatus
{
    NotTracking  = 0,
    Tracking     = 1,
    LostTracking = 2,
}

public enum ARTrackableStatus
{
    Lost  = 0,
    Found = 1,
    Dead  = 2,
}

public enum ArOcclusionQuality
{
    Fast    = 0,
    Medium  = 1,
    Best    = 2,
}

public enum ArOcclusionType
{
    Env  = 0,
    Body = 1,
}

/// <summary>
/// Shares names and values 0 to 3 with ArHumanMode, so an integer cast between the two lands on the
/// same-named level.
/// </summary>
public enum ArEnvironmentDepthMode
{
    Disabled = 0,
    Fastest  = 1,
    Medium   = 2,
    Best     = 3,
}

public enum ArHumanMode
{
    Disabled = 0,
    Fastest  = 1,
    Medium   = 2,
    Best     = 3,
}

public enum ARUpdatePoseType
{
    Update       = 0,
    LateUpdate   = 1,
    BeforeRender = 2,
    OnArCameraAlign = 3,
}

/// <summary>
/// Starting is 3, after Paused, so comparing values numerically does not follow the order in which
/// a session starts.
/// </summary>
public enum ARSessionStatus
{
    Stoped   = 0,
    Started  = 1,
    Paused   = 2,
    Starting = 3,
}

public enum FakeArCameraStatus
{
    NotLooking   = 0,
    MouseLooking = 1,
}

public enum FakeArCameraSpaceStatus
{
    Stopped = 0,
    Moving  = 1,
}

/// <summary>
/// Loaded is 0, so a default value of this type reads as already loaded.
/// </summary>
public enum XRDeviceLoadStatus
{
    Loaded  = 0,
    Loading = 1,
    NotLoaded = 2,
}

public enum ConfigurationPlaneType
{
    None                  = 0,
    Horizontal            = 1,
    Vertical              = 2,
    HorizontalAndVertical = 3,
}

public enum ArFaceTrackingFeatureStatus
{
    Stopped               = 0,
    OnlyFaceTracking      = 1,
    FaceTrackingWithWorldCamera = 2,
}

public enum ArFaceTrackingFeaturesManagerStatus
{
    Setted   = 0,
    Changing = 1,
}
