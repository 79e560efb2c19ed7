// Stand-in for the engine's UnityEngine.DeviceOrientation and Input.deviceOrientation: the physical
// orientation of the device, set by the host or a test (Unknown after Host.Reset).
namespace UnityEngine
{
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public static partial class Input
    {
        public static DeviceOrientation deviceOrientation { get; set; }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ResetDeviceOrientationOnHostReset()
        {
            Host.AfterReset += () => deviceOrientation = DeviceOrientation.Unknown;
        }
    }
}
