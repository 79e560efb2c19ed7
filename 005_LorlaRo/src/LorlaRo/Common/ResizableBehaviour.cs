/*
 * Animates the size of a RectTransform between two stored sizes. OnValidate looks up the
 * RectTransform if it is unset, and makes updateStartSize and updateEndSize one-shot toggles that
 * copy the current rect size. OnProgressChange blends the two sizes with the curve chosen from
 * Status and applies width and height through the current anchors.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class ResizableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Resizable")]
        public RectTransform rectTransform;
        public Vector2 startSize;
        public bool updateStartSize;
        /// <summary>
        /// Declared as Vector3, but only x and y take part. The capture stores a 2D size with z set
        /// to 0, and Vector2.Lerp receives it as a Vector2, dropping z.
        /// </summary>
        public Vector3 endSize;
        public bool updateEndSize;

        void OnValidate()
        {
            base.OnValidate();

            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>(); 
            }

            if (updateStartSize)
            {
                startSize = rectTransform.rect.size;

                updateStartSize = false;
            }

            if (updateEndSize)
            {
                endSize = rectTransform.rect.size;

                updateEndSize = false;
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                Vector2 size = Vector2.Lerp(startSize, endSize, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                // SetSizeWithCurrentAnchors sets the size along one axis while keeping the
                // anchors, so the rect grows or shrinks around its pivot. The factor is clamped:
                // from 100×50 to 300×150, a value of 0.5 gives 200×100.
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            }
            else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (useSameForDeactivation)
                {
                    Vector2 size = Vector2.Lerp(startSize, endSize, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
                }
                else
                {
                    // A separate deactivation curve still uses the same start-to-end blend, so the
                    // curve alone decides where the size ends up.
                    Vector2 size = Vector2.Lerp(startSize, endSize, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
                }
            }
        }
    }
}
