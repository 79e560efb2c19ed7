/// <summary>
/// Kind of media: audio or video.
/// </summary>
public enum MediaType
{
    Audio,
    Video,
}
