// Stand-in for the engine's legacy input axes (Input.GetAxis) and gyroscope (Input.gyro), fed by the
// host or a test through Host.SetAxis / Host.SetGyroAttitude; all back to rest after Host.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Gyroscope
    {
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
        public bool enabled { get; set; }
    }

    public static partial class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Gyroscope s_Gyro = new Gyroscope();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ResetAxesAndGyroOnHostReset()
        {
            Host.AfterReset += () =>
            {
                s_Axes.Clear();
                s_Gyro = new Gyroscope();
            };
        }

        public static Gyroscope gyro { get { return s_Gyro; } }

        public static float GetAxis(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
    }

    public static partial class Host
    {
        /// <summary>Sets a legacy input axis ("Horizontal", "Vertical", "Mouse X", "Mouse Y"...) until changed.</summary>
        public static void SetAxis(string axisName, float value) { Input.SetAxis(axisName, value); }

        /// <summary>Sets the gyroscope attitude the device reports.</summary>
        public static void SetGyroAttitude(Quaternion attitude) { Input.gyro.attitude = attitude; }
    }
}
