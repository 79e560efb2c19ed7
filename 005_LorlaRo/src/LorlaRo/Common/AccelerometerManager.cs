/*
 * Exposes the device acceleration, read from an InputManager on the same GameObject, both as a raw
 * vector and as several unit directions. Each direction is built by dropping and negating
 * particular axes before normalizing. Awake publishes the instance through the static main and
 * caches the InputManager, so no property may be read before Awake has run. Every getter asks
 * InputManager for a fresh reading, so two reads in the same frame can differ, and a zero reading
 * normalizes to the zero vector.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    using UnityEngine;

    public class AccelerometerManager : MonoBehaviour
    {
        /// <summary>
        /// Holds whichever instance ran Awake last; assigning it overwrites any earlier instance
        /// without a check.
        /// </summary>
        public static AccelerometerManager main;

        InputManager inputManager;

        public Vector3 Acceleration
        {
            get
            {
                return inputManager.GetAcelleration();
            }
        }

        public Vector3 AccelerationDir
        {
            get
            {
                return inputManager.GetAcelleration().normalized;
            }
        }

        void Awake()
        {
            main = this;
            // Every property below depends on this cached InputManager, so the GameObject must
            // carry one, or the getters fail when they dereference it.
            inputManager = GetComponent<InputManager>();
        }

        public Vector3 UpAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                // Negates y and z and keeps x, e.g. a reading of (0.2, -1, 0) becomes (0.2, 1, 0),
                // which normalizes to about (0.196, 0.981, 0).
                return new Vector3(origin.x, -origin.y, -origin.z).normalized;
            }
        }

        public Vector3 RealUp
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                return new Vector3(-origin.x, -origin.y, origin.z).normalized;
            }
        }

        public Vector3 VerticalAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                // Drops x and negates y and z, e.g. (0.5, -0.6, -0.8) becomes (0, 0.6, 0.8), which
                // already has length 1.
                return new Vector3(0, -origin.y, -origin.z).normalized;
            }
        }

        public Vector3 ForwardVerticalAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                // Swaps y and z into (0, z, -y), e.g. a reading of (0, -1, 0) gives (0, 0, 1).
                return new Vector3(0, origin.z, -origin.y).normalized;
            }
        }

        public Vector3 InverseForwardVerticalAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                return new Vector3(0, -origin.z, -origin.y).normalized;
            }
        }

        public Vector3 HortizontalAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                // Drops z and keeps x and y unchanged, so only the tilt in the screen plane
                // remains.
                return new Vector3(origin.x, origin.y, 0).normalized;
            }
        }

        public Vector3 UpHortizontalAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                return new Vector3(origin.x, -origin.y, 0).normalized;
            }
        }

        public Vector3 InverseUpHortizontalAccDir
        {
            get
            {
                var origin = inputManager.GetAcelleration();
                return new Vector3(-origin.x, -origin.y, 0).normalized;
            }
        }
    }
}
