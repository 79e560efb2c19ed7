/*
 * Moves a RectTransform between two 2D positions using the activation or deactivation curve.
 * OnValidate finds the RectTransform if it is unset and lets two one-shot toggles capture its
 * current anchoredPosition as start or end. The blended point goes to anchoredPosition by default,
 * or to the world position when UseLocalPosition is false.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class SimpleRectMovableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Move")] 
        public RectTransform rectTrans;
        public Vector2 startLocalPos;
        public bool updateStartLocalPos;
        public Vector2 endLocalPos;
        public bool updateEndtLocalPos;
        /// <summary>
        /// This is a property rather than a field, so the inspector neither shows nor saves it and
        /// only code can switch it. It starts as true.
        /// </summary>
        public bool UseLocalPosition { get; set; } = true;

        void OnValidate()
        {
            base.OnValidate();

            if(rectTrans == null)
            {
                rectTrans = GetComponent<RectTransform>();
            }

            if (this.updateStartLocalPos)
            {
                this.startLocalPos = this.rectTrans.anchoredPosition;

                this.updateStartLocalPos = false;
            }

            if (this.updateEndtLocalPos)
            {
                this.endLocalPos = this.rectTrans.anchoredPosition;

                this.updateEndtLocalPos = false;
            }
        }
        
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if(Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                // Vector2.Lerp clamps its factor, so the point never leaves the segment: from
                // (0,0) to (200,0), a curve value of 1.3 still gives (200,0).
                Vector2 result = Vector2.Lerp(this.startLocalPos, this.endLocalPos, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));

                if (UseLocalPosition)
                {
                    this.rectTrans.anchoredPosition = result;
                }
                else
                {
                    // The 2D result becomes a world position with z set to 0, so the stored values
                    // are used as world coordinates in this mode.
                    this.rectTrans.position = result;
                }
            }
            else if(Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                Vector2 result;
                if (useSameForDeactivation)
                {
                    result = Vector2.Lerp(this.startLocalPos, this.endLocalPos, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }
                else
                {
                    result = Vector2.Lerp(this.startLocalPos, this.endLocalPos, this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }

                if (UseLocalPosition)
                {
                    this.rectTrans.anchoredPosition = result;
                }
                else
                {
                    this.rectTrans.position = result;
                }
            }
        }

    }
}
