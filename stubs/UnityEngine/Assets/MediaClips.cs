// Stand-in for the engine's UnityEngine.AudioClip and UnityEngine.Video.VideoClip as assets: holders of their
// name and encoded bytes (nothing is decoded or played).
namespace UnityEngine
{
    public partial class AudioClip
    {
        internal byte[] encodedBytes;

        internal static AudioClip FromBytes(string name, byte[] data)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.encodedBytes = data;
            return clip;
        }
    }
}
