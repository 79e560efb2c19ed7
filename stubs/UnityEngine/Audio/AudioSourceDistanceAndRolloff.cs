// Stand-in for the engine's AudioSource distance settings the builder file loader sets (UnityEngine.AudioSource,
// AudioRolloffMode): plain values; nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public partial class AudioSource
    {
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
    }
}
