/*
 * Fades any UI Graphic, such as an Image or a Text, by setting its alpha to the curve value for
 * the current progress and keeping its red, green and blue. The curve is chosen by activation
 * status and useSameForDeactivation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorlaRo.Common
{
    public class UIGraphicFadeableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Fade")]
        public Graphic graphic;

        private void OnValidate()
        {
            base.OnValidate();

            if (graphic == null)
            {
                // Takes the first Graphic on the same GameObject when none is assigned.
                graphic = GetComponent<Graphic>();
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                // The curve output becomes the alpha as is; the color channels are read back and
                // kept unchanged.
                graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
            }
            else
            {
                if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    if (useSameForDeactivation)
                    {
                        graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                    else
                    {
                        graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                }
            }
        }
    }
}
