/// <summary>
/// How media reacts to an event, from nothing to conditional pause toggles.
/// </summary>
public enum MediaReaction
{
    DoNothing,
    Stop,
    Restart,
    Play,
    Pause,
    TogglePause,
    TogglePauseOnlyIfIsPlaying
}
