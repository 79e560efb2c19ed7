/*
 * Singleton that survives scene loads, tracks Screen.orientation and publishes changes through two
 * static events: one raised immediately and one raised a frame later. Update polls every frame,
 * can map the device orientation instead for testing, and adopts only orientations listed in
 * ConsideredOrientations. useTestSets fixes the orientation at testOrientation.
 * SetScreenOrientation limits autorotation to one orientation, or allows all four for
 * AutoRotation, and then requests that orientation from Screen.
 */
using System.Collections;
using UnityEngine;

namespace LorlaRo.Core
{
    public class ScreenOrientationManager : MonoBehaviour
    {

        public static ScreenOrientationManager main;

        public delegate void OrientationChanged(ScreenOrientation _actualOrientation);
        public static event OrientationChanged orientationChanged;
        public static event OrientationChanged orientationChangedLastFrame;
        public ScreenOrientation[] ConsideredOrientations;
        public ScreenOrientation _actualOrientation = ScreenOrientation.LandscapeLeft;
        public ScreenOrientation ActualOrientation
        {
            get { return _actualOrientation; }
            private set
            {
                _actualOrientation = value;

                if (orientationChanged != null)
                    orientationChanged(_actualOrientation);

                // Each assignment restarts the delayed coroutine, so two changes in one frame
                // produce a single late notification that carries the latest value.
                StopAllCoroutines();
                StartCoroutine(WaitAndCallOrientationChanged());

            }
        }

        public static float ScreenRatio
        {
            // Width divided by height as a float; for example, 1920×1080 gives about 1.78, which
            // is above 1 in landscape.
            get { return Screen.width / (float)Screen.height; }

        }
        /// <summary>
        /// When set, Update takes LandscapeLeft, LandscapeRight or Portrait from the device
        /// reading; any other reading keeps Screen.orientation.
        /// </summary>
        public bool useDeviceForTest;
        public bool useTestSets;
        public ScreenOrientation testOrientation;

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
            // With useTestSets, listeners get two immediate calls here, first the real orientation
            // and then testOrientation, but only testOrientation arrives late, because the second
            // assignment restarts the coroutine.
            ActualOrientation = Screen.orientation;

            if (useTestSets)
            {
                ActualOrientation = testOrientation;
            }
        }

        protected void Update()
        {
            ScreenOrientation so = Screen.orientation;
            if (useDeviceForTest)
            {
                if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
                    so = ScreenOrientation.LandscapeLeft;
                else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
                    so = ScreenOrientation.LandscapeRight;
                else if (Input.deviceOrientation == DeviceOrientation.Portrait)
                    so = ScreenOrientation.Portrait;
            }

            // While test sets are on, polling is skipped, so the test orientation stays fixed.
            if (!useTestSets)
            {
                if (so != ActualOrientation)
                    foreach (ScreenOrientation item in ConsideredOrientations)
                    {
                        if (item == so)
                        {
                            ActualOrientation = item;


                        }
                    }
            }


        }

        IEnumerator WaitAndCallOrientationChanged()
        {
            // Waits one frame before raising the late event.
            yield return null;
            if (ScreenOrientationManager.orientationChangedLastFrame != null)
                ScreenOrientationManager.orientationChangedLastFrame(_actualOrientation);

        }


        public void SetScreenOrientation(ScreenOrientation screenOrientation)
        {

            // Unity honours the autorotate flags only under AutoRotation; for a fixed orientation
            // they are set to allow just that one, and AutoRotation allows all four.
            switch (screenOrientation)
            {
                case ScreenOrientation.LandscapeLeft:
                    Screen.autorotateToLandscapeLeft = true;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = false;
                    Screen.autorotateToPortraitUpsideDown = false;
                    break;
                case ScreenOrientation.LandscapeRight:
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = true;
                    Screen.autorotateToPortrait = false;
                    Screen.autorotateToPortraitUpsideDown = false;
                    break;
                case ScreenOrientation.Portrait:
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;
                    break;
                case ScreenOrientation.PortraitUpsideDown:
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = false;
                    Screen.autorotateToPortraitUpsideDown = true;
                    break;
                case ScreenOrientation.AutoRotation:
                    Screen.autorotateToLandscapeLeft = true;
                    Screen.autorotateToLandscapeRight = true;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = true;
                    break;
                // Any other value leaves the autorotate flags untouched but is still assigned
                // below.
                default:
                    break;
            }

            // Assigning Screen.orientation raises no event here; Update picks up the new value on
            // a later frame if it is listed in ConsideredOrientations.
            Screen.orientation = screenOrientation;

        }
    }
}
