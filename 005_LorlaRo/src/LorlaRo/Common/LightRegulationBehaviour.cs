/*
 * Fades a Light's intensity between startIntensity and targetIntensity by the curve value of the
 * incoming progress.
 */
using UnityEngine;

namespace LorlaRo.Common
{
	public class LightRegulationBehaviour : AnimatedActivableBehaviour
	{
		[Header("Light Regulation")]
		public Light light;
		public  float startIntensity;
		public float targetIntensity = 1f;

		[SerializeField]
		protected bool updateStartScale;
		[SerializeField]
		protected bool updateTargetScale;

		protected void OnValidate()
		{

			base.OnValidate();

			if (light == null)
			{
				light = GetComponent<Light>();
			}

			// Inspector toggles used as buttons: each copies the light's current intensity into
			// the matching field and clears itself.
			if (updateTargetScale)
			{
				targetIntensity = light.intensity;
				updateTargetScale = false;
			}

			if (updateStartScale)
			{
				startIntensity = light.intensity;
				updateStartScale = false;
			}

		}

		protected override void OnProgressChange(float inOrOutAnimationProgress) {
			if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active) {
				var value = activationAnimation.GetCurveValue (inOrOutAnimationProgress);

				// Mathf.Lerp clamps its factor to 0..1, so curve overshoot stops at the end
				// values; start 0, target 2 and value 0.25 give 0.5.
				light.intensity= Mathf.Lerp (startIntensity,targetIntensity,value);


			} else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Deactive) {

				if (useSameForDeactivation) {

					var value = activationAnimation.GetCurveValue (inOrOutAnimationProgress);
					light.intensity= Mathf.Lerp (startIntensity,targetIntensity,value);

				} else {

					// The deactivation curve is read with inOrOutAnimationProgress equal to 1 -
					// Progress, e.g. Progress 0.8 reads the curve at 0.2.
					var value = deactivationAnimation.GetCurveValue (inOrOutAnimationProgress);
					light.intensity= Mathf.Lerp (startIntensity,targetIntensity,value);

				}
			}
		}
	}
}
