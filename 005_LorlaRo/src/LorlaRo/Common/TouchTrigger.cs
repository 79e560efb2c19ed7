/*
 * Reacts to Press, LongPress and Click calls on its GameObject, such as the messages TouchManager
 * sends to an object it hits, and republishes them as C# events that subclasses can intercept by
 * overriding. Each click restarts a coroutine: a second click before doubleClickTime ends reports
 * a double click, otherwise the wait ends in a single click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    public class TouchTrigger : MonoBehaviour
    {    
        protected int clickCount;
        protected float doubleClickTime = .3f;
        private Coroutine doubleClickCoroutine;

        public bool debugTouch;

        #region Actions
        /// <summary>
        /// Each event starts with an empty handler, so invoking it needs no null check when nothing
        /// subscribes.
        /// </summary>
        public event Action PressEvent = () => { };
        public event Action LongPressEvent = () => { };
        public event Action OneClickEvent = () => { };
        public event Action DoubleClickEvent = () => { };
        #endregion

        #region Virtual Methods
        protected virtual void Press()
        {
            if (debugTouch)
            {
                Debug.Log("DoubleClick " + transform.name);
            }
            PressEvent();
        }

        protected virtual void LongPress()
        {
            if (debugTouch)
            {
                Debug.Log("DoubleClick " + transform.name);
            }
            LongPressEvent();
        }

        /// <summary>
        /// Stopping the waiting coroutine means a quick second click skips the single click: clicks
        /// at t = 0 and t = 0.2 give clickCount 2 and one DoubleClick.
        /// </summary>
        void Click()
        {
            if (doubleClickCoroutine != null)
            {
                StopCoroutine(doubleClickCoroutine);
            }
            clickCount++;
            doubleClickCoroutine = StartCoroutine(DoubleClickControl());
        }

        protected virtual void OneClick()
        {
            if (debugTouch)
            {
                Debug.Log("OneClick " + transform.name);
            }
            OneClickEvent();
        }

        protected virtual void DoubleClick()
        {
            if (debugTouch)
            {
                Debug.Log("DoubleClick " + transform.name);
            }
            DoubleClickEvent();
        }
        #endregion

        /// <summary>
        /// Two or more clicks fire DoubleClick at once; a single click waits out the window first.
        /// Both paths reset clickCount.
        /// </summary>
        IEnumerator DoubleClickControl()
        {
            if (clickCount > 1)
            {
                DoubleClick();
                clickCount = 0;
            }
            else
            {
                yield return new WaitForSeconds(doubleClickTime);
                OneClick();
                clickCount = 0;
            }
        }
    }
}
