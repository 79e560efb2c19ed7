/*
 * Animates a RectTransform's edges by blending offsetMin and offsetMax between start and end
 * pairs, which moves and resizes it relative to its anchors. OnValidate finds the RectTransform if
 * it is unset and offers one-shot toggles that capture both current offsets at once. Each progress
 * update blends both offsets with the same curve value and writes them together.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class SimpleRectOffsetChangeBehaviour : AnimatedActivableBehaviour
    {
        [Header("Move")] 
        public RectTransform rectTrans;
        public Vector2 startMinOffset;
        public Vector2 startMaxOffset;
        public bool updateStartOffsetValues;
        public Vector2 endMinOffset;
        public Vector2 endMaxOffset;
        public bool updateEndtOffsetValues;

        void OnValidate()
        {
            base.OnValidate();

            if (rectTrans == null)
            {
                rectTrans = GetComponent<RectTransform>();
            }

            if (this.updateStartOffsetValues)
            {
                // Both corners are captured in one step, so each start or end pair comes from a
                // single layout state.
                this.startMinOffset = this.rectTrans.offsetMin;
                this.startMaxOffset = this.rectTrans.offsetMax;

                this.updateStartOffsetValues = false;
            }

            if (this.updateEndtOffsetValues)
            {
                this.endMinOffset = this.rectTrans.offsetMin;
                this.endMaxOffset =this.rectTrans.offsetMax;

                this.updateEndtOffsetValues = false;
            }
        }
        
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if(Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                // offsetMin is the lower-left corner relative to its anchor, and offsetMax is the
                // upper-right corner relative to its anchor. With a start of (0,0)/(0,0) and an
                // end of (20,20)/(-20,-20), a value of 0.5 insets every edge by 10.
                Vector2 resultMin = Vector2.Lerp(this.startMinOffset, this.endMinOffset, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));

                Vector2 resultMax = Vector2.Lerp(this.startMaxOffset, this.endMaxOffset, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));


                rectTrans.offsetMin = resultMin;
                rectTrans.offsetMax = resultMax;  
            }
            else if(Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                Vector2 resultMin;
                Vector2 resultMax;

                if (useSameForDeactivation)
                {
                    // The order of these two blends does not matter, because each reads only
                    // stored fields.
                    resultMax = Vector2.Lerp(this.startMaxOffset, this.endMaxOffset, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));

                    resultMin = Vector2.Lerp(this.startMinOffset, this.endMinOffset, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }
                else
                {
                    resultMin = Vector2.Lerp(this.startMinOffset, this.endMinOffset, this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));

                    resultMax = Vector2.Lerp(this.startMaxOffset, this.endMaxOffset, this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }

                // Both offsets are assigned only after both are computed, so min and max always
                // come from the same curve value.
                rectTrans.offsetMin = resultMin;
                rectTrans.offsetMax = resultMax;
            }
        }

    }
}
