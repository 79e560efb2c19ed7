/*
 * Reveals textContent on a UI Text one character at a time, typewriter style. On each progress
 * callback it shows a prefix whose length is the text length times the curve value, cut down to a
 * whole number. The choice of curve follows the activation status and useSameForDeactivation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorlaRo.Common
{
    public class TextWritableBehaviour : AnimatedActivableBehaviour
    {
        [Header("TextWritableBehaviour")]
        [SerializeField]
        private Text text = default;
        [SerializeField, TextArea]
        private string textContent = default;

        public string TextContent
        {
            get => textContent;
            // Changing the content does not update the Text itself; the new string appears on the
            // next progress callback.
            set => textContent = value;
        }

        protected void OnValidate()
        {
            base.OnValidate();

            if (text == null)
            {
                text = GetComponent<Text>();
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float lerpValue = activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                // E.g. 20 characters at a curve value of 0.47 give 9.4, so the cast shows the
                // first 9 characters.
                float textToShowCount = textContent.Length * lerpValue;
                // The curve value must stay between 0 and 1: a count above the length or below
                // zero makes Substring throw ArgumentOutOfRangeException.
                text.text = textContent.Substring(0, ((int)textToShowCount));
            }
            else
            {
                if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    if (useSameForDeactivation)
                    {
                        float lerpValue = activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                        float textToShowCount = textContent.Length * lerpValue;
                        text.text = textContent.Substring(0, ((int)textToShowCount));
                    }
                    else
                    {
                        // With its own curve, deactivation hides the text as that curve falls
                        // toward 0; a value of 0 leaves an empty string.
                        float lerpValue = deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);

                        float textToShowCount = textContent.Length * lerpValue;
                        text.text = textContent.Substring(0, ((int)textToShowCount));
                    }
                }
            }
        }
    }
}
