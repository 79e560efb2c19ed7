/*
 * Base for components that are told about a screen orientation change twice: once when
 * ScreenOrientationManager sets the new orientation, and again one frame later. It subscribes in
 * Awake and unsubscribes in OnDestroy, so disabled components still receive both calls.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorlaRo.Core
{
    public abstract class ScreenOrientationListener : MonoBehaviour
    {
        protected abstract void OnScreenOrientationChanged(ScreenOrientation orientation);
        /// <summary>
        /// Called one frame after the change; if another change comes within that frame, the
        /// earlier pending call is dropped and only the newer orientation arrives.
        /// </summary>
        protected abstract void OnScreenOrientationChangedLastFrame(ScreenOrientation orientation);
        
        // Use this for initialization
        protected void Awake()
        {
            ScreenOrientationManager.orientationChanged += OnScreenOrientationChanged;
            ScreenOrientationManager.orientationChangedLastFrame += OnScreenOrientationChangedLastFrame;
        }


        protected void OnDestroy()
        {
            ScreenOrientationManager.orientationChanged -= OnScreenOrientationChanged;
            ScreenOrientationManager.orientationChangedLastFrame -= OnScreenOrientationChangedLastFrame;
        }
        

    }
}
