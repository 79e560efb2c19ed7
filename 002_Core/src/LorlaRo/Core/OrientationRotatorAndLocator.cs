/*
 * Applies a rotation and optionally a position and anchors to its transform for each device
 * orientation, and can hide and reshow an activable view around the change. Orientation events
 * select the first matching preset. Move then either runs MovingCoroutine, which hides the view,
 * waits the activation animation length, applies the preset and shows the view again, or applies
 * the preset at once through MoveSuddenly. ForcePosRot turns off orientation handling and applies
 * a given pose until ToggleEnable(true) returns to the orientation preset.
 */
using LorlaRo.Common;
using LorlaRo.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Core
{

    public class OrientationRotatorAndLocator : DeviceOrientationListener
    {

        /// <summary>
        /// Preset for one orientation: the euler angles are always applied, while the position and
        /// anchors are applied only when their flags are set.
        /// </summary>
        [System.Serializable]
        public struct OrientationRotation
        {
            public DeviceOrientation deviceOrientation;
            public Vector3 eulers;
            public bool setAlsoPos;
            public Vector3 pos;
            public bool setAlsoAnchors;
            public Vector2 anchorsMin;
            public Vector2 anchorsMax;
        }

        [SerializeField]
        protected List<OrientationRotation> orientationRotations = new List<OrientationRotation>();

        public bool useActivable;
        public ActivableCanvasFadeView activable;
        private bool forceSuddenly;


        /// <summary>
        /// Cleared by ForcePosRot so that orientation events do not override the forced pose.
        /// </summary>
        private bool canActivate = true;

        protected override void OnDeviceOrientationChanged(DeviceOrientation deviceOriantation)
        {
            if(canActivate)
            foreach (OrientationRotation item in orientationRotations)
            {
                if (item.deviceOrientation == deviceOriantation)
                {
                    Move(item);
                    break;
                }                  
            }
        }

        public void Move(OrientationRotation item)
        {
            
            // The animated path needs an active object because coroutines cannot start on inactive
            // ones; otherwise the pose snaps into place and, with useActivable, the view is shown
            // straight away.
            if (useActivable && this.gameObject.activeSelf
                && this.gameObject.activeInHierarchy
                && !forceSuddenly)
            {
                // Stopping earlier coroutines keeps two transitions from interleaving their hide,
                // move and show steps.
                StopAllCoroutines();
                StartCoroutine(MovingCoroutine(item));
            }
            else
            {
                MoveSuddenly(item);
                if (useActivable)
                    activable.Activate(false);
            }
        }

        public void MoveSuddenly(OrientationRotation item)
        {
            // The rotation is set locally, whereas a non-UI position below is set in world space.
            transform.localEulerAngles = item.eulers;

            if (item.setAlsoPos)
            {

                if (transform is RectTransform)
                {
                    RectTransform rt = transform as RectTransform;
                    // Anchors are set before anchoredPosition because anchoredPosition is measured
                    // relative to the anchors.
                    if (item.setAlsoAnchors)
                    {

                        rt.anchorMin = item.anchorsMin;
                        rt.anchorMax = item.anchorsMax;

                    }


                    rt.anchoredPosition = item.pos;
                }
                else
                    transform.position = item.pos;
            }
        }

        public IEnumerator MovingCoroutine(OrientationRotation item)
        {

            // Hides first only when the view is shown or appearing; a view that is already hidden
            // is moved without waiting.
            if (activable.Status == ActivationStatus.Activating || activable.Status == ActivationStatus.Active)
            {
                activable.Deactivate(false);
                // Waits the length of the activation animation so that the move happens after the
                // view has disappeared.
                yield return new WaitForSeconds(activable.ActivationAnimation.lenght);
            }

            MoveSuddenly(item);

            activable.Activate(false);
        }


        public void ToggleEnable(bool canActivate)
        {
            this.canActivate = canActivate;

            if (canActivate)
            {
                // Re-enabling snaps back to the preset for the current orientation through Move;
                // disabling leaves the current pose in place.
                OnDeviceOrientationChanged(DeviceOrientationManager.main.ActualDeviceOrientation);

            }
        }

        public void ForcePosRot(Vector3 pos, Vector3 euler)
        {
            ToggleEnable(false);
            // default leaves setAlsoAnchors false, so this overload keeps the current anchors and
            // sets only the position and rotation.
            OrientationRotation or = default;

            or.pos = pos;
            or.setAlsoPos = true;
            or.eulers = euler;

            Move(or);
        }

        /// <summary>
        /// Same as the overload above, but also replaces the anchors, which matters only when the
        /// transform is a RectTransform.
        /// </summary>
        public void ForcePosRot(Vector3 pos, Vector3 euler, Vector2 anchorMin, Vector2 anchorMax)
        {

            ToggleEnable(false);

            OrientationRotation or = default;

            or.pos = pos;
            or.setAlsoPos = true;
            or.eulers = euler;
            or.setAlsoAnchors = true;
            or.anchorsMin = anchorMin;
            or.anchorsMax = anchorMax;

            Move(or);

        }


    }

}
