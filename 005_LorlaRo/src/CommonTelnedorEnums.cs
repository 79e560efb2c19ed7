/// <summary>
/// Options for failed conditions, asset bundle sources and asset kinds.
/// </summary>
public enum ActionOnConditionFail
{
    DontDraw,
    JustDisable
}
public enum AssetBundlesLoadMode
{
    File,
    Stream
}
public enum AssetType
{
    None,
    Image,
    Audio,
    Video,
    AssetBundle,
    Glb
}
