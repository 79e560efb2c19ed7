/*
 * Fades a renderer's material in and out by changing only the alpha of its colour, keeping red,
 * green and blue as they are. OnValidate fills in the renderer while editing. OnProgressChange
 * picks the activation or deactivation curve from Status and writes that curve's value as the new
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class MaterialFadeableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Fade")]
        public Renderer renderer;
        [SerializeField] protected Material material; 
        public bool useIstanceMaterial; 

        void OnValidate()
        {
            base.OnValidate();

            if (renderer == null)
            {
                renderer = GetComponent<Renderer>();  
            }
        } 

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            // In play mode with useIstanceMaterial set, the first progress update caches the
            // renderer's per-object material copy, so later fades touch only this renderer. With
            // the flag off and no material assigned, nothing is faded.
            if (Application.isPlaying && useIstanceMaterial && material == null)
            {
                material = renderer.material; 
                renderer.material = material;
            }
            if (material != null)
            {
                if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
                {
                    material.color = new Color(material.color.r, material.color.g, material.color.b, activationAnimation.GetCurveValue( inOrOutAnimationProgress)); 
                }
                else if(Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    // With useSameForDeactivation set, deactivation reuses the activation curve.
                    // The curve value goes straight into alpha without clamping here.
                    if (useSameForDeactivation) 
                    {
                        material.color = new Color(material.color.r, material.color.g, material.color.b, activationAnimation.GetCurveValue( inOrOutAnimationProgress)); 
                    }
                    else
                    {
                        material.color = new Color(material.color.r, material.color.g, material.color.b, deactivationAnimation.GetCurveValue( inOrOutAnimationProgress)); 
                    } 
                }
            }
        }
    }
}
