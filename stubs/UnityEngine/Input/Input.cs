// Stand-in for the engine's UnityEngine.Input (touches, mouse, acceleration) with Touch and
// TouchPhase. Nothing reads a device: the host or a test feeds the state through the setters below
// (SetTouchPositions, ClearTouches, acceleration); the state holds until it is set again, and Host.Reset
// clears it. No mouse is fed: it stays at the origin with no button down.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>One finger on the screen.</summary>
    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        private static readonly List<Touch> touchList = new List<Touch>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ResetInputStateOnHostReset()
        {
            Host.AfterReset += ResetInputState;
        }

        public static int touchCount { get { return touchList.Count; } }

        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }

        /// <summary>The device's acceleration in g; a phone lying flat face up reads (0, 0, -1).</summary>
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// Host side: finger i is at positions[i]. Phase and delta come from the last positions: a
        /// new finger has Began, one that moved has Moved, the others are Stationary.
        /// </summary>
        public static void SetTouchPositions(params Vector2[] positions)
        {
            Touch[] newTouches = new Touch[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                Touch touch = new Touch { fingerId = i, position = positions[i], phase = TouchPhase.Began };
                if (i < touchList.Count && touchList[i].phase != TouchPhase.Ended && touchList[i].phase != TouchPhase.Canceled)
                {
                    touch.deltaPosition = positions[i] - touchList[i].position;
                    touch.phase = touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                newTouches[i] = touch;
            }
            touchList.Clear();
            touchList.AddRange(newTouches);
        }

        /// <summary>Host side: every finger lifted.</summary>
        public static void ClearTouches()
        {
            touchList.Clear();
        }

        /// <summary>Back to no touch and no acceleration.</summary>
        private static void ResetInputState()
        {
            touchList.Clear();
            acceleration = Vector3.zero;
        }
    }
}
