/// <summary>
/// Volume flags, audio mode and stream numbers, and the volume-change broadcast name with its extra
/// keys.
/// </summary>
public static class AudioManagerConstants2
{
    /// <summary>
    /// Flags are powers of two and combine with OR, e.g. show UI plus play sound is 1 | 4 = 5.
    /// </summary>
    public const int FLAG_SHOW_UI = 1;
    public const int FLAG_ALLOW_RINGER_MODES = 2;
    public const int FLAG_PLAY_SOUND = 4;
    public const int MODE_NORMAL = 0;
    public const int MODE_RINGTONE = 1;
    public const int MODE_IN_CALL = 2;
    public const int MODE_IN_COMMUNICATION = 3;
    /// <summary>
    /// Sits outside the valid modes 0 to 3.
    /// </summary>
    public const int MODE_INVALID = -2;
    public const int STREAM_VOICE_CALL = 0;
    public const int STREAM_SYSTEM = 1;
    public const int STREAM_RING = 2;
    public const int STREAM_MUSIC = 3;
    public const int STREAM_ALARM = 4;
    public const int STREAM_NOTIFICATION = 5;
    public const int STREAM_DTMF = 8;
    /// <summary>
    /// Broadcast whose extras hold the stream type, the new value and the previous value.
    /// </summary>
    public const string VOLUME_CHANGED_ACTION = "android.media.VOLUME_CHANGED_ACTION";
    public const string EXTRA_VOLUME_STREAM_TYPE = "android.media.EXTRA_VOLUME_STREAM_TYPE";
    public const string EXTRA_VOLUME_STREAM_VALUE = "android.media.EXTRA_VOLUME_STREAM_VALUE";
    public const string EXTRA_PREV_VOLUME_STREAM_VALUE = "android.media.EXTRA_PREV_VOLUME_STREAM_VALUE";
}
