/// <summary>
/// Handler kinds for a web communication's downloaded or uploaded content.
/// </summary>
public enum WebCommunicationHandlerType
{
    None,
    Buffer,
    File,
    Texture,
    AssetBundle,
    AudioClip,
    VideoClip,
    Script,
    FileUpload
}
