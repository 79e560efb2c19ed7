// Stand-in for the engine's UnityEngine.Video.VideoPlayer members 014 uses: the source URL, looping, where it
// renders, and preparation, which ends at once with the stand-in's frame size (1280×720); nothing is decoded.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly
    }

    public sealed partial class VideoPlayer
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public string url { get; set; }
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public uint width { get; private set; }
        public uint height { get; private set; }

        public void Prepare()
        {
            width = 1280;
            height = 720;
            prepareCompleted?.Invoke(this);
        }
    }
}
