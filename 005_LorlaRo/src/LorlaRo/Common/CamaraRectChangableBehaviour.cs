/*
 * Animates a camera's viewport rect between startRect and endRect, interpolating position and size
 * separately by the curve value of the progress it receives.
 */
using UnityEngine;


namespace LorlaRo.Common
{
	public class CamaraRectChangableBehaviour : AnimatedActivableBehaviour
	{
		[Header("Camara")]
		[SerializeField]  private bool autoGetIfNull = true;
		public Camera camera;
		public Rect startRect;
		public Rect endRect;

		/// <summary>
		/// The camera is looked up before base.Start, which calls Activate when an auto-activate
		/// flag is set.
		/// </summary>
		void Start(){
			if (autoGetIfNull) {
				if(camera==null){
					camera = GetComponentInChildren<Camera>();
				}
			}
			base.Start ();
		}

		protected override void OnProgressChange(float inOrOutAnimationProgress) {
			if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active) {
				var value = activationAnimation.GetCurveValue (inOrOutAnimationProgress);

				// The unclamped lerp lets curve values outside 0..1 overshoot the rects; with
				// start (0,0,1,1), end (0.5,0,0.5,1) and value 0.5, the rect has min (0.25,0) and
				// size (0.75,1).
				var min = Vector2.LerpUnclamped (startRect.min, endRect.min, value);
				var size = Vector2.LerpUnclamped (startRect.size, endRect.size, value);

				camera.rect = new Rect (min, size);

			} else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Deactive) {

				if (useSameForDeactivation) {

					var min = Vector2.LerpUnclamped (startRect.min, endRect.min, activationAnimation.GetCurveValue (inOrOutAnimationProgress));
					var size = Vector2.LerpUnclamped (startRect.size, endRect.size, activationAnimation.GetCurveValue (inOrOutAnimationProgress));

					camera.rect =  new Rect (min, size);
				} else {
					var min = Vector2.LerpUnclamped (startRect.min, endRect.min, deactivationAnimation.GetCurveValue (inOrOutAnimationProgress));
					var size = Vector2.LerpUnclamped (startRect.size, endRect.size, deactivationAnimation.GetCurveValue (inOrOutAnimationProgress));

					camera.rect = new Rect (min, size);
				}
			}
		}
	}
}
