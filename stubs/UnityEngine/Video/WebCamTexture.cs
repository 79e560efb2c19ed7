// Stand-in for the engine's UnityEngine.WebCamTexture: no camera is opened; Play/Stop keep the state,
// and a playing texture reports a 640x480 frame, unrotated and not mirrored.
namespace UnityEngine
{
    public partial struct WebCamDevice
    {
        public string name { get; set; }
    }

    public partial class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }

        public WebCamTexture()
        {
            width = 16;
            height = 16;
        }

        public string deviceName { get; set; } = "";
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }

        public void Play()
        {
            width = 640;
            height = 480;
        }

        public void Stop()
        {
        }
    }
}
