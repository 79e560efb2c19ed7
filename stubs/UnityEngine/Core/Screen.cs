// Stand-in for the engine's UnityEngine.Screen (a 1080 × 1920 portrait screen), ScreenOrientation, SleepTimeout and SystemInfo.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed partial class Screen
    {
        internal static void ResetSettings()
        {
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }

        /// <summary>
        /// Width and height stay 1080 and 1920 whatever orientation is set, unlike Unity, where
        /// they follow the current screen and swap in landscape.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public sealed partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Host.DeviceId; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    public static partial class Host
    {
        /// <summary>What SystemInfo.deviceUniqueIdentifier answers.</summary>
        public static string DeviceId = "0123456789abcdef0123456789abcdef";
    }
}
