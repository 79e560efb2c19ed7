/*
 * Animates a TextMeshPro UGUI text's color during activation and deactivation. useColorSetter
 * chooses between palette names, resolved through the shared color lookup, and plain inspector
 * colors. Through the ShowIf conditions, the inspector shows only the pair of fields that applies.
 */
using UnityEngine;
using LorlaRo.Common;

namespace LorlaRo.Common
{
	public class SimpleTextColorBehaviour : AnimatedActivableBehaviour
	{
		[Header("Color")]
		[SerializeField]
		protected TMPro.TextMeshProUGUI textToChangeColor;

		public bool useColorSetter;

        #region Set от ColorManger

        /// <summary>
        /// ShowIf names its condition method as a string, so that string must match IsColorSetter
        /// or IsNOTColorSetter below.
        /// </summary>
        [ShowIf(ActionOnConditionFail.DontDraw, ConditionOperator.And, "IsColorSetter")]
        [SerializeField]
        protected SelderexColorName startColorSetter;
        [ShowIf(ActionOnConditionFail.DontDraw, ConditionOperator.And, "IsColorSetter")]
        [SerializeField]
        protected SelderexColorName endColorSetter;

        #endregion

        #region ColorPicker
        [ShowIf(ActionOnConditionFail.DontDraw, ConditionOperator.And, "IsNOTColorSetter")]
		[SerializeField]
		protected Color startColorPicker = Color.white;
        [ShowIf(ActionOnConditionFail.DontDraw, ConditionOperator.And, "IsNOTColorSetter")]
        [SerializeField]
        protected Color endColorPicker = Color.white;

        #endregion

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; the lookup checks
        /// only this GameObject, not its children.
        /// </summary>
        private void Reset()
		{
			if(textToChangeColor == null)
			{
				textToChangeColor = GetComponent<TMPro.TextMeshProUGUI>();
			}
		}

		protected override void OnProgressChange(float inOrOutAnimationProgress)
		{
			// Palette colors are looked up again on every progress change, so a changed palette
			// entry is picked up on the next call.
			Color mColorStart, mColorEnd;

			if (useColorSetter)
			{
				mColorStart = BaseColorsAndFontsManager<SelderexColorName, SelderexFontName, SelderexShadowName>.GetSharedColor(startColorSetter);
				mColorEnd = BaseColorsAndFontsManager<SelderexColorName, SelderexFontName, SelderexShadowName>.GetSharedColor(endColorSetter);
			}
			else
			{
				mColorStart = startColorPicker;
				mColorEnd = endColorPicker;
			}

			if (Status == ActivationStatus.ActivationRequest || Status == ActivationStatus.Activating)
			{
				textToChangeColor.color = Color.LerpUnclamped(mColorStart, mColorEnd, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
			}
			else if (Status == ActivationStatus.DeactivationRequest || Status == ActivationStatus.Deactivating)
			{
				if (useSameForDeactivation)
				{
					textToChangeColor.color = Color.LerpUnclamped(mColorStart, mColorEnd, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
				}
				else
				{
					// With a separate deactivation curve the color runs from end back to start:
					// curve value 0 gives mColorEnd and 1 gives mColorStart, unlike the
					// shared-curve branch above.
					textToChangeColor.color = Color.LerpUnclamped(mColorEnd, mColorStart, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
				}
			}
		}

		#region Control Method
		private bool IsColorSetter() { return useColorSetter; }
		private bool IsNOTColorSetter() { return !useColorSetter; }
		#endregion
    }
}
