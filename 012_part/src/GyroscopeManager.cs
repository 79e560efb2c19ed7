using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Exposes the device gyroscope attitude turned into engine space, the sibling of
    /// AccelerometerManager. The last instance to wake becomes main.
    /// </summary>
    public class GyroscopeManager : MonoBehaviour
    {
        public static GyroscopeManager main;

        /// <summary>
        /// The gyroscope reports a right-handed attitude with identity lying face up; this turns it
        /// left-handed and tilts it 90 degrees, so a device held upright looks forward.
        /// </summary>
        public Quaternion ForwardUnityAttitude
        {
            get
            {
                Quaternion attitude = Input.gyro.attitude;
                return Quaternion.Euler(90f, 0f, 0f) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
            }
        }

        void Awake()
        {
            main = this;
        }

        public void Activate()
        {
            Input.gyro.enabled = true;
        }
    }
}
