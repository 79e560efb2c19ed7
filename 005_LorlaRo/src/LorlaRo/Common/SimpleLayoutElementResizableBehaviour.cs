/*
 * Animates a LayoutElement's minimum and preferred width and height, so that a layout group
 * resizes the element. doWidth and doHeight switch width and height on separately. Each size
 * blends between its own start and end values using one curve value chosen from Status.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class SimpleLayoutElementResizableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Element")]
        public LayoutElement layoutElement;

        [Header("Start")]
        public bool doWidth;
        public float minWidthStart;
        public float preferredWidthStart;
        public float minWidthEnd;
        public float preferredWidthEnd;

        public bool doHeight;
        public float minHeightStart;
        public float preferredHeightStart;
        public float minHeightEnd;
        public float preferredHeightEnd;

        /// <summary>
        /// This only forwards to the base validation and fills in no references, so layoutElement
        /// must be assigned by hand.
        /// </summary>
        void OnValidate()
        {
            base.OnValidate();
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress); 

                if(doWidth)
                {
                    // Minimum and preferred sizes blend with the same clamped factor. From min 0 /
                    // preferred 100 to min 50 / preferred 300, a value of 0.5 gives 25 and 200.
                    layoutElement.minWidth = Mathf.Lerp(minWidthStart, minWidthEnd, value);
                    layoutElement.preferredWidth = Mathf.Lerp(preferredWidthStart, preferredWidthEnd, value);
                }

                if (doHeight)
                {
                    layoutElement.minHeight = Mathf.Lerp(minHeightStart, minHeightEnd, value);
                    layoutElement.preferredHeight = Mathf.Lerp(preferredHeightStart, preferredHeightEnd, value);
                }
            }
            else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                // Deactivation picks a single curve value first, then applies it to both axes
                // exactly as activation does.
                var value = 0f;
                if (useSameForDeactivation)
                {
                    value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);  
                }
                else
                {
                    value = this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);
                }

                if (doWidth)
                {
                    layoutElement.minWidth = Mathf.Lerp(minWidthStart, minWidthEnd, value);
                    layoutElement.preferredWidth = Mathf.Lerp(preferredWidthStart, preferredWidthEnd, value);
                }

                if (doHeight)
                {
                    layoutElement.minHeight = Mathf.Lerp(minHeightStart, minHeightEnd, value);
                    layoutElement.preferredHeight = Mathf.Lerp(preferredHeightStart, preferredHeightEnd, value);
                } 
            }
        }
    }
}
