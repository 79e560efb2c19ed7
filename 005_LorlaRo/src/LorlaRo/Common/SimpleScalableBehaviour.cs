/*
 * Animates the transform's localScale between startScale and targetScale from the progress
 * callbacks of AnimatedActivableBehaviour. The activation curve shapes activating and active
 * states, and either the same curve or the deactivation curve shapes the rest. The curve value is
 * used as an unclamped lerp factor, so the scale can overshoot either end.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class SimpleScalableBehaviour : AnimatedActivableBehaviour
    {

        [Header("Scalable")]
        public Vector3 startScale = Vector3.one;
        public Vector3 targetScale = Vector3.one;

        [SerializeField]
        protected bool updateStartScale = false;
        [SerializeField]
        protected bool updateTargetScale = false;

        protected void OnValidate()
        {
            base.OnValidate();

            // These inspector toggles act as one-shot buttons: they copy the current localScale
            // and then switch themselves off.
            if (updateTargetScale)
            {
                targetScale = transform.localScale;
                updateTargetScale = false;
            }

            if (updateStartScale)
            {
                startScale = transform.localScale;
                updateStartScale = false;
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float lerpValue = activationAnimation.GetCurveValue(inOrOutAnimationProgress);
                // The curve value is not clamped, e.g. start (1,1,1), target (2,2,2) and curve 1.2
                // give (2.2,2.2,2.2).
                transform.localScale = Vector3.LerpUnclamped(startScale, targetScale, lerpValue);
            }
            else
            {
                if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    // Deactivation still lerps from startScale toward targetScale, so the
                    // deactivation curve must fall toward 0 to shrink back.
                    if (useSameForDeactivation)
                    {
                        float lerpValue = activationAnimation.GetCurveValue(inOrOutAnimationProgress);
                        transform.localScale = Vector3.LerpUnclamped(startScale, targetScale, lerpValue);
                    }
                    else
                    {
                        float lerpValue = deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);
                        transform.localScale = Vector3.LerpUnclamped(startScale, targetScale, lerpValue);
                    }
                }
            }
        }
    }
}
