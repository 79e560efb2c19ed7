/// <summary>
/// Object kinds loadable from Resources.
/// </summary>
public enum ResourcesObjectType
{
    GameObject,
    Texture,
    VideoClip,
    AudioClip,
}
