/*
 * Animates a RawImage's UV rectangle between startRect and targetRect, which pans or zooms the
 * texture shown inside the image. In the editor, the updateStartRect and updateTargetRect toggles
 * act as one-shot buttons: each copies the image's current uvRect into its field and then resets
 * itself. On each progress update, the chosen curve value blends x, y, width and height
 * separately, always from startRect towards targetRect.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class RawImageUVRectChangable : AnimatedActivableBehaviour
    {
        [Header("Scalable")]
        [SerializeField] private RawImage rawImage;

        public Rect startRect;
        /// <summary>
        /// Ticking this in the inspector captures the current uvRect as startRect on the next
        /// validation. It is reset at once, so it never stays true.
        /// </summary>
        [SerializeField] private bool updateStartRect;

        public Rect targetRect;
        [SerializeField] private bool updateTargetRect;

        protected void OnValidate()
        {
            base.OnValidate();

            // The RawImage is looked up before the captures below because both of them read
            // rawImage.uvRect.
            if (rawImage == null)
            {
                rawImage = GetComponent<RawImage>();
            }

            if ( updateStartRect)
            {
                startRect = rawImage.uvRect;

                updateStartRect = false;
            } 

            if (updateTargetRect)
            {
                targetRect = rawImage.uvRect;

                updateTargetRect = false;
            }
        } 
        protected override void OnProgressChange( float inOrOutAnimationProgress )
        {  
            if( Status == ActivationStatus.Activating || Status == ActivationStatus.Active )
            {
                float value = this.activationAnimation.GetCurveValue( inOrOutAnimationProgress);

                // Each component blends on its own with a clamped factor. From (0,0,1,1) to
                // (0.5,0.5,0.5,0.5), a value of 0.5 gives (0.25,0.25,0.75,0.75).
                float x = Mathf.Lerp(startRect.x, targetRect.x, value);
                float y = Mathf.Lerp(startRect.y, targetRect.y, value);
                float width = Mathf.Lerp(startRect.width, targetRect.width, value);
                float height = Mathf.Lerp(startRect.height, targetRect.height, value);

                rawImage.uvRect = new Rect(x, y, width, height); 
            }
            else if( Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive )
            {
                if(  this.useSameForDeactivation )
                {
                    float value = this.activationAnimation.GetCurveValue( inOrOutAnimationProgress);

                    float x = Mathf.Lerp(startRect.x, targetRect.x, value);
                    float y = Mathf.Lerp(startRect.y, targetRect.y, value);
                    float width = Mathf.Lerp(startRect.width, targetRect.width, value);
                    float height = Mathf.Lerp(startRect.height, targetRect.height, value);

                    rawImage.uvRect = new Rect(x, y, width, height);
                }
                else
                { 
                    // Only the curve changes for deactivation. The blend still runs from startRect
                    // towards targetRect, so a curve value of 0 shows startRect and 1 shows
                    // targetRect.
                    float value = this.deactivationAnimation.GetCurveValue( inOrOutAnimationProgress ); 

                    float x = Mathf.Lerp(startRect.x, targetRect.x, value);
                    float y = Mathf.Lerp(startRect.y, targetRect.y, value);
                    float width = Mathf.Lerp(startRect.width, targetRect.width, value);
                    float height = Mathf.Lerp(startRect.height, targetRect.height, value);

                    rawImage.uvRect = new Rect(x, y, width, height); 
                }
            }
        }
    }
}
