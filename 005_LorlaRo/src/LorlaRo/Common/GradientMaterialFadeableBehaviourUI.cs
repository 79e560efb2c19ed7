/*
 * Fades an Image between two gradient materials by writing interpolated _Color1 and _Color2 values
 * into a temporary copy during transitions. On each progress change the copy is created if missing
 * and assigned to the Image. When Active or Deactive is reached, the copy is destroyed and the
 * shared end or start material is assigned instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LorlaRo.Common
{
    public class GradientMaterialFadeableBehaviourUI : AnimatedActivableBehaviour
    {
        [Header("Fade")]
        [SerializeField] protected Image targetUI;
        [Space]
        [SerializeField] protected Material startMaterial;
        [SerializeField] protected Material endMaterial;

        [Header("Internal")]
        Material workingMaterial;


        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, filling targetUI
        /// from the same object.
        /// </summary>
        void Reset()
        {
            if (targetUI == null)
            {
                targetUI = GetComponent<Image>();
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            // A destroyed copy compares equal to null under Unity's object equality, so a later
            // change builds a fresh one; it is cloned from endMaterial when already Active so its
            // colors start on the right side.
            if(workingMaterial == null || targetUI.material.Equals(null))
            {

                var material = startMaterial;

                if (Status == ActivationStatus.Active)
                {
                    material = endMaterial;
                }

                workingMaterial = new Material(material)
                {
                    name = gameObject.name + "_TempMaterial"
                };
            }


            if (targetUI.material != workingMaterial)
            {
                targetUI.material = workingMaterial;
            }

            switch (Status)
            {
                case ActivationStatus.Deactive:
                    DestroyMaterialInstance();
                    targetUI.material = startMaterial;
                    break;

                case ActivationStatus.Active:
                    DestroyMaterialInstance();
                    targetUI.material = endMaterial;
                    break;

                case ActivationStatus.Activating:
                    // Both colors lerp unclamped from the start material's values to the end
                    // material's values by the activation curve value.
                    workingMaterial.SetColor("_Color2", Color.LerpUnclamped(startMaterial.GetColor("_Color2"), endMaterial.GetColor("_Color2"), activationAnimation.GetCurveValue(inOrOutAnimationProgress)));
                    workingMaterial.SetColor("_Color1", Color.LerpUnclamped(startMaterial.GetColor("_Color1"), endMaterial.GetColor("_Color1"), activationAnimation.GetCurveValue(inOrOutAnimationProgress)));

                    break;

                case ActivationStatus.Deactivating:

                    // Deactivating swaps the endpoints, moving from the end colors toward the
                    // start colors as the curve value rises.
                    workingMaterial.SetColor("_Color2", Color.LerpUnclamped(endMaterial.GetColor("_Color2"), startMaterial.GetColor("_Color2"), activationAnimation.GetCurveValue(inOrOutAnimationProgress)));
                    workingMaterial.SetColor("_Color1", Color.LerpUnclamped(endMaterial.GetColor("_Color1"), startMaterial.GetColor("_Color1"), activationAnimation.GetCurveValue(inOrOutAnimationProgress)));
                    break;
            }
        }

        protected void DestroyMaterialInstance()
        {

            // The shared start and end assets are never destroyed; Destroy only works in play
            // mode, so edit mode uses DestroyImmediate.
            if (workingMaterial != startMaterial && workingMaterial != endMaterial)
            {
                if (Application.isPlaying)
                {
                    Destroy(workingMaterial);
                }
                else
                {
                    DestroyImmediate(workingMaterial);
                }
            }
        }
    }
}
