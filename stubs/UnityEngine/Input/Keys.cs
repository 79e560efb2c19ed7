// Stand-in for the engine's keyboard keys: KeyCode and Input.GetKeyDown, fed by the host or a test
// through Host.PressKey (the key counts as pressed during the next frame only).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
    }

    public static partial class Input
    {
        static HashSet<KeyCode> s_KeysPressedNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ClearKeysEachFrame()
        {
            Host.BeforeFrame += () =>
            {
                s_KeysDown = s_KeysPressedNext;
                s_KeysPressedNext = new HashSet<KeyCode>();
            };
            Host.AfterReset += () =>
            {
                s_KeysDown.Clear();
                s_KeysPressedNext.Clear();
            };
        }

        /// <summary>True during the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        internal static void PressKey(KeyCode key) { s_KeysPressedNext.Add(key); }
    }

    public static partial class Host
    {
        /// <summary>Presses a key: Input.GetKeyDown reports it during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.PressKey(key); }
    }
}
