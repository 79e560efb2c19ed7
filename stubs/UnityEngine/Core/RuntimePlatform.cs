// Stand-in for the engine's UnityEngine.RuntimePlatform and Application.platform: the platform the
// player runs on, the host's own operating system's player by default (LinuxPlayer, WindowsPlayer or
// OSXPlayer), set by a test through Host.Platform (back to the default after Host.Reset).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
    }

    public partial class Application
    {
        public static RuntimePlatform platform { get { return Host.Platform; } }
    }

    public static partial class Host
    {
        /// <summary>What Application.platform answers.</summary>
        public static RuntimePlatform Platform { get; set; } = DefaultPlatform();

        static RuntimePlatform DefaultPlatform()
        {
            return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ResetPlatformOnHostReset()
        {
            AfterReset += () => Platform = DefaultPlatform();
        }
    }
}
