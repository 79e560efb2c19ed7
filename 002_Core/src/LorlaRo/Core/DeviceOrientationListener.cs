using UnityEngine;
using UnityEngine.Events;

namespace LorlaRo.Core
{
    /// <summary>
    /// Base for components that react to device orientation events from DeviceOrientationManager.
    /// Start subscribes, pushes the current orientation once and then marks the component started.
    /// With useEnableDisable set, the subscription afterwards follows OnEnable and OnDisable;
    /// without it, Awake subscribes and OnDestroy unsubscribes.
    /// </summary>
    public abstract class DeviceOrientationListener : MonoBehaviour
    {
        [SerializeField]
        protected bool useEnableDisable = true;
        /// <summary>
        /// Set at the end of Start so that the first OnEnable, which Unity runs before Start, does
        /// not subscribe early.
        /// </summary>
        protected bool started;
        protected abstract void OnDeviceOrientationChanged(DeviceOrientation deviceOriantation);

        // Use this for initialization
        protected void Awake()
        {
            if (!useEnableDisable)
            {
                DeviceOrientationManager.deviceOrientationChanged += OnDeviceOrientationChanged;
            }
        }


        protected void OnDestroy()
        {
            // Removing a handler that is not subscribed is harmless, so this runs in either mode.
            DeviceOrientationManager.deviceOrientationChanged -= OnDeviceOrientationChanged;
        }

        protected void OnEnable()
        {
            if (useEnableDisable && started)
            {
                DeviceOrientationManager.deviceOrientationChanged += OnDeviceOrientationChanged;
                // A re-enabled component gets the current orientation at once, because changes
                // made while it was disabled were not delivered.
                OnDeviceOrientationChanged(DeviceOrientationManager.main.ActualDeviceOrientation);
            }
        }


        protected void OnDisable()
        {
            if (useEnableDisable)
                DeviceOrientationManager.deviceOrientationChanged -= OnDeviceOrientationChanged;
        }

        protected void Start()
        {
            // Removing first keeps the handler from being added twice when Awake has already
            // subscribed, which happens when useEnableDisable is false.
            DeviceOrientationManager.deviceOrientationChanged -= OnDeviceOrientationChanged;
            DeviceOrientationManager.deviceOrientationChanged += OnDeviceOrientationChanged;
            // Requires DeviceOrientationManager.main to exist by the time this Start runs.
            OnDeviceOrientationChanged(DeviceOrientationManager.main.ActualDeviceOrientation);
            started = true;
        }


    }
}
