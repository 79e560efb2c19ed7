/*
 * Pairs a Unity device orientation with a flag saying whether it is active.
 */
using UnityEngine;

namespace LorlaRo.Core
{
    [System.Serializable]
    public struct OrientationActivationData
    {
        public DeviceOrientation deviceOrientation;
        public bool active;
    }
}
