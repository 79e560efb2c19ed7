using System.Collections;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Receives the Press, LongPress and Click messages that TouchManager sends with the ray-cast
    /// hit, and splits the clicks into one click and double click: a click waits doubleClickTime
    /// for a second one before it counts as a single click.
    /// </summary>
    public abstract class TouchListener : MonoBehaviour
    {
        protected int clickCount;
        protected float doubleClickTime = .3f;
        private Coroutine doubleClickCoroutine;

        protected abstract void Press(RaycastHit raycastHit);

        protected abstract void LongPress(RaycastHit raycastHit);

        protected abstract void OneClick(RaycastHit raycastHit);

        protected abstract void DoubleClick(RaycastHit raycastHit);

        /// <summary>
        /// Each click restarts the wait; the second one within doubleClickTime reports DoubleClick
        /// at once and drops the pending single click.
        /// </summary>
        void Click(RaycastHit raycastHit)
        {
            if (doubleClickCoroutine != null)
            {
                StopCoroutine(doubleClickCoroutine);
            }
            clickCount++;
            doubleClickCoroutine = StartCoroutine(DoubleClickControl(raycastHit));
        }

        IEnumerator DoubleClickControl(RaycastHit raycastHit)
        {
            if (clickCount > 1)
            {
                clickCount = 0;
                DoubleClick(raycastHit);
            }
            else
            {
                yield return new WaitForSeconds(doubleClickTime);
                clickCount = 0;
                OneClick(raycastHit);
            }
        }
    }
}
