/// <summary>
/// Playback states of a media item.
/// </summary>
public enum MediaStatus
{
    Stop,
    Pause,
    Playing,
    Preparing,
    Ended,
    Seeking
}
