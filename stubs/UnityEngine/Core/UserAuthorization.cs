// Stand-in for the engine's UnityEngine.UserAuthorization (the web camera and microphone permissions).
namespace UnityEngine
{
    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }
}
