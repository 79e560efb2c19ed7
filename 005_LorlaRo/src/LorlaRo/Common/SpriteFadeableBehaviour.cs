/*
 * Fades a SpriteRenderer by setting its alpha to the curve value for the current progress and
 * keeping its red, green and blue. Activating and active states use the activation curve;
 * deactivating and inactive states use the activation or deactivation curve, depending on
 * useSameForDeactivation.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class SpriteFadeableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Fade")]
        public SpriteRenderer spriteRenderer;

        private void OnValidate()
        {
            base.OnValidate();

            // Fills in the renderer from the same GameObject when none is assigned.
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                // Alpha equals the curve value directly, e.g. a curve value of 0.25 gives 25%
                // opacity; the color channels are read back and kept unchanged.
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
            }
            else
            {
                if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    if (useSameForDeactivation)
                    {
                        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                    else
                    {
                        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                }
            }
        }
    }
}
