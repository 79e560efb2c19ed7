// Stand-in for the engine's VideoPlayer members the builder file loader sets (UnityEngine.Video.VideoPlayer,
// VideoSource, VideoAudioOutputMode): where it plays from, its sound output and render texture, kept as set;
// errorReceived is raised by nothing here (the stand-in never fails to prepare).
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }

    public sealed partial class VideoPlayer
    {
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event ErrorEventHandler errorReceived;

        public bool playOnAwake { get; set; } = true;
        public VideoSource source { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        readonly System.Collections.Generic.Dictionary<ushort, AudioSource> targetAudioSources = new System.Collections.Generic.Dictionary<ushort, AudioSource>();

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            targetAudioSources[trackIndex] = source;
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            AudioSource source;
            return targetAudioSources.TryGetValue(trackIndex, out source) ? source : null;
        }
    }
}
