/*
 * Fades a TextMesh by setting its color alpha to the curve value for the current progress and
 * keeping its red, green and blue. Activating and active states use the activation curve; the
 * other states use the activation or deactivation curve, depending on useSameForDeactivation.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class TextMeshFadeableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Fade")]
        public TextMesh textRenderer;

        private void OnValidate()
        {
            base.OnValidate();

            // Fills in the TextMesh from the same GameObject when none is assigned.
            if (textRenderer == null)
            {
                textRenderer = GetComponent<TextMesh>();
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                // The curve output becomes the alpha as is, with no lerp between two values.
                textRenderer.color = new Color(textRenderer.color.r, textRenderer.color.g, textRenderer.color.b, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
            }
            else
            {
                if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    if (useSameForDeactivation)
                    {
                        textRenderer.color = new Color(textRenderer.color.r, textRenderer.color.g, textRenderer.color.b, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                    else
                    {
                        textRenderer.color = new Color(textRenderer.color.r, textRenderer.color.g, textRenderer.color.b, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                }
            }
        }
    }
}
