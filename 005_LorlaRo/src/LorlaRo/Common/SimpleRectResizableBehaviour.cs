/*
 * Resizes a RectTransform between a start and end size using the activation or deactivation curve.
 * OnValidate finds the RectTransform if it is unset and lets two one-shot toggles capture its
 * current rect size. Each progress update blends the two sizes and applies width and height along
 * the current anchors.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class SimpleRectResizableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Move")] 
        public RectTransform rectTrans;
        public Vector2 startRectSize;
        public bool updateStarttRectSize;
        public Vector2 endRectSize;
        public bool updateEndttRecSize;

        void OnValidate()
        {
            base.OnValidate();

            if (rectTrans == null)
            {
                rectTrans = GetComponent<RectTransform>();
            }

            if (this.updateStarttRectSize)
            {
                // rect.size is the resolved on-screen size, so a stretched element is captured at
                // its actual size rather than as sizeDelta.
                this.startRectSize = this.rectTrans.rect.size;

                this.updateStarttRectSize = false;
            }

            if (this.updateEndttRecSize)
            {
                this.endRectSize =this.rectTrans.rect.size;

                this.updateEndttRecSize = false;
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);
                // The blend is clamped: from 100×40 to 300×40, a curve value of 0.25 gives 150×40.
                // SetSizeWithCurrentAnchors then resizes around the pivot without moving the
                // anchors.
                Vector2 size = Vector2.Lerp(startRectSize, endRectSize, value);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            }
            else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (useSameForDeactivation)
                {
                    float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);
                    Vector2 size = Vector2.Lerp(startRectSize, endRectSize, value);
                    rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                    rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
                }
                else
                {
                    // Deactivation keeps the start-to-end blend and swaps only the curve.
                    float value = this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);
                    Vector2 size = Vector2.Lerp(startRectSize, endRectSize, value);
                    rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                    rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
                }
            }
        }

    }
}
