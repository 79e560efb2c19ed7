/*
 * Singleton that survives scene loads, polls Input.deviceOrientation every frame and publishes
 * changes through a static event. Update adopts a new reading only if it appears in
 * ConsideredOrientations; other readings leave the stored orientation unchanged. Start publishes
 * the initial reading without that filter.
 */
using UnityEngine;

namespace LorlaRo.Core
{
    public class DeviceOrientationManager : MonoBehaviour
    {

        public static DeviceOrientationManager main;

        public delegate void DeviceOrientationChanged(DeviceOrientation _actualScreenOrientation);
        public static event DeviceOrientationChanged deviceOrientationChanged;

        public DeviceOrientation[] ConsideredOrientations;
        /// <summary>
        /// Starts as LandscapeLeft, but Start overwrites it with the raw device reading, even one
        /// that is not in ConsideredOrientations.
        /// </summary>
        public DeviceOrientation _actualDeviceOrientation = DeviceOrientation.LandscapeLeft;
        public DeviceOrientation ActualDeviceOrientation
        {
            get { return _actualDeviceOrientation; }
            private set
            {
                _actualDeviceOrientation = value;

                // The event is raised on every assignment; Update assigns only when the reading
                // differs from the stored value.
                if (deviceOrientationChanged != null)
                    deviceOrientationChanged(_actualDeviceOrientation);
            }
        }


        public DeviceOrientation editorDeviceOrientation;

        void Awake()
        {
            if (main == null)
            {
                main = this;
                transform.SetParent(null);
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(this.gameObject);
                return;
            }

        }

        void Start()
        {
            ActualDeviceOrientation = Input.deviceOrientation;
        }
     

        protected void Update()
        {
            
            DeviceOrientation so = Input.deviceOrientation;

            // For example, with ConsideredOrientations set to {Portrait, LandscapeLeft}, a FaceUp
            // reading matches nothing, so Portrait or LandscapeLeft stays current; an empty array
            // means nothing is ever adopted after Start.
            if (so != ActualDeviceOrientation)
                foreach (DeviceOrientation item in ConsideredOrientations)
                {
                    if (item == so)
                    {
                        ActualDeviceOrientation = so;
                    }
                }

        }

    }
}
