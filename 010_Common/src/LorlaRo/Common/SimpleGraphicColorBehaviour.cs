/*
 * Animates a UI Graphic's color between a start color and an end color as the inherited activation
 * progress changes. The colors come from the inspector fields. When useColorName is set, they are
 * instead looked up from the shared palette by SelderexColorName, once in Start or through the
 * inspector button, and the lookup overwrites the inspector values.
 */
using UnityEngine;
using LorlaRo.Common;

namespace LorlaRo.Common
{
	public class SimpleGraphicColorBehaviour : AnimatedActivableBehaviour
	{   
        [Header("Color")]
        public UnityEngine.UI.Graphic graphic;

        public UnityEngine.Color startColor;
        public UnityEngine.Color endColor;

		[Space]
        public bool useColorName;

        public SelderexColorName startColorName;
		public SelderexColorName endColorName;

		[InspectorButton("UpdateColors")]
		[SerializeField]
		protected bool updateColors;

		protected void OnValidate()
		{
			base.OnValidate();

			// Falls back to the first Graphic on this object or its children, and only when none
			// is assigned.
			if (graphic == null) graphic = GetComponentInChildren<UnityEngine.UI.Graphic>();
		}

        protected void Start()
        {
			base.Start();

            if (useColorName) UpdateColors();
        }

        protected void UpdateColors()
        {
            startColor = BaseColorsAndFontsManager<SelderexColorName, SelderexFontName, SelderexShadowName>.GetSharedColor(startColorName);
            endColor = BaseColorsAndFontsManager<SelderexColorName, SelderexFontName, SelderexShadowName>.GetSharedColor(endColorName);
        }
        
        /// <summary>
        /// Both phases lerp from startColor to endColor. The lerp is unclamped, so curve values
        /// outside 0..1 overshoot; for example, black to white at curve value 0.5 gives mid gray.
        /// </summary>
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.ActivationRequest || Status == ActivationStatus.Activating)
            {
                graphic.color = Color.LerpUnclamped(startColor, endColor, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
            }
            else if (Status == ActivationStatus.DeactivationRequest || Status == ActivationStatus.Deactivating)
            {
				if (useSameForDeactivation)
				{
					graphic.color = Color.LerpUnclamped(startColor, endColor, activationAnimation.GetCurveValue(inOrOutAnimationProgress));
				}
				else
				{
					graphic.color = Color.LerpUnclamped(startColor, endColor, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
				}

			}
		}
        
    }
}
