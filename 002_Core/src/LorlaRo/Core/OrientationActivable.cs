/*
 * Shows or hides an activable when the device orientation changes, using a table of
 * per-orientation active flags. The base listener delivers the orientation, and CheckIfActivate
 * applies the first table entry for it. Orientations with no entry leave the activable as it is.
 */
using LorlaRo.Common;
using LorlaRo.Core;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Core
{
    public class OrientationActivable : DeviceOrientationListener
    {
        [Header("OrientationActivable")]
        public ActivableBehaviour activable;

        [SerializeField]
        protected List<OrientationActivationData> orientationCanvasGroup = new List<OrientationActivationData>();

        /// <summary>
        /// When false, orientation events are ignored, although CheckIfActivate can still be called
        /// directly.
        /// </summary>
        [Header("Block")]
        public bool checkIfActivate = true;

        protected override void OnDeviceOrientationChanged(DeviceOrientation deviceOriantation)
        {
            if (checkIfActivate)
                CheckIfActivate(deviceOriantation);
        }


        public void CheckIfActivate(DeviceOrientation deviceOriantation)
        {
            foreach (OrientationActivationData item in orientationCanvasGroup)
            {
                if (item.deviceOrientation == deviceOriantation)
                {
                    if (item.active)
                    {
                        activable.Activate(false);
                    }
                    else
                    {
                        activable.Deactivate(false);
                    }
                    // Only the first entry for an orientation counts; later duplicates for the
                    // same orientation are never reached.
                    break;
                }
            }
        }
    }
}
