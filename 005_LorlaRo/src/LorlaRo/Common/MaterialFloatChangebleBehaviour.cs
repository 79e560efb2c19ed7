/*
 * Drives one named float on a material from an animation curve, mapping the curve value between
 * startValue and endValue. On each progress update it finds a renderer in the children if none is
 * set and resolves the material once. It then writes the blended value using the curve chosen from
 * Status.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class MaterialFloatChangebleBehaviour : AnimatedActivableBehaviour
    {
        [Header("Material Float")]
        public Renderer renderer;
        public Material mat; 
        public bool useIstanceMaterial;
        public bool useRenderSharedMaterial;

        [Space(5f)]
        public string shaderVariable;
        public float startValue;
        public float endValue;

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        { 
            if (renderer == null)
            {
                renderer = GetComponentInChildren<Renderer>();
            }

            // This check runs before the shared one, so if both flags are on, the per-renderer
            // copy wins and the shared branch is skipped because mat is no longer null.
            if (Application.isPlaying && useIstanceMaterial && mat == null)
            {
                mat = renderer.material; 
                renderer.material = mat;
            }

            if (Application.isPlaying && useRenderSharedMaterial && mat == null)
            {
                // The shared material is used as is, so changes reach every renderer that uses it.
                mat = renderer.sharedMaterial;
            }

            if (mat != null)
            {
                if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
                {
                    // Mathf.Lerp clamps its factor. With startValue 0 and endValue 10, a curve
                    // value of 0.3 writes 3 and a value of 1.4 writes 10.
                    mat.SetFloat(shaderVariable, Mathf.Lerp(startValue, endValue, activationAnimation.GetCurveValue(inOrOutAnimationProgress)));
                }
                else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
                {
                    if (useSameForDeactivation)
                    {
                        mat.SetFloat(shaderVariable, Mathf.Lerp(startValue, endValue, activationAnimation.GetCurveValue(inOrOutAnimationProgress)));
                    }
                    else
                    {
                        mat.SetFloat(shaderVariable, Mathf.Lerp(startValue, endValue, deactivationAnimation.GetCurveValue(inOrOutAnimationProgress))); 
                    }
                }
            }
        }

    }
}
