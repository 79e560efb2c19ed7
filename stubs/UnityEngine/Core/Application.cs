// Stand-in for the engine's UnityEngine.Application (paths set by the host, version, OpenURL recorded in
// Host.OpenedUrls, Quit through Host.Quit), SystemLanguage and NetworkReachability.
using System;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public partial class Application
    {
        internal static string s_PersistentDataPath, s_StreamingAssetsPath;

        public static string persistentDataPath { get { return s_PersistentDataPath; } }
        public static string streamingAssetsPath { get { return s_StreamingAssetsPath; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always "1.0", unlike Unity, which returns the version set in the Player Settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string buildGUID { get { return "00000000000000000000000000000000"; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always a local network here, and systemLanguage is always English; Unity reports the
        /// device's real connection and language.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>Opens nothing; the URL is recorded in Host.OpenedUrls.</summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.Quit(); }
    }

    public static partial class Host
    {
        /// <summary>Calls OnApplicationPause(paused) on the scripts.</summary>
        public static void SetPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) Messages.InvokeByName(mb, "OnApplicationPause", paused);
        }
    }
}
