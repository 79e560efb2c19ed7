/*
 * Drives one float shader property on every material of a set of renderers, blending between
 * startMask and endMask with the activation or deactivation curve. A one-shot inspector toggle
 * gathers the renderers from the children. The material list is rebuilt from them in Start, and
 * again on any play-mode update that finds the list empty. useShared decides whether the shared
 * material assets or per-renderer copies are changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorlaRo.Common
{
    public class ShaderParameterActivable : AnimatedActivableBehaviour
    {
        [Header("ShaderParameterActivable")]
        public bool useShared;
        public string parameter = "_MaskAdder";

        public float startMask = -1f;
        public float endMask = 1f;

        [SerializeField] private List<Material> materials;
        [SerializeField] private Renderer[] renderers;
        public bool updateRenderers; 

        protected void OnValidate()
        {
            base.OnValidate();

            // Captures every Renderer in this object and its children, then resets the toggle so
            // the capture runs once per tick.
            if (updateRenderers)
            {
                renderers = GetComponentsInChildren<Renderer>();

                updateRenderers = false;
            }

        }

        private void Start()
        {
            // Materials are collected before base.Start, so the list is ready before the base
            // class's start-up.
            this.GetMaterials();
            base.Start();
        } 

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            // Rebuilds the list when a play-mode update finds it empty. Outside play mode the
            // serialized list is used as it stands, and with no renderers the loops below write
            // nothing.
            if (Application.isPlaying && materials.Count == 0)
            {
                this.GetMaterials();
            }
             

            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                for (int i = 0; i < this.materials.Count; i++)
                {
                    // Every material gets the same clamped value. With the defaults of -1 to 1, a
                    // curve value of 0.25 writes -0.5.
                    this.materials[i].SetFloat(this.parameter, Mathf.Lerp(this.startMask, this.endMask, value));
                }
            }
            else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (useSameForDeactivation)
                {
                    float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                    for (int i = 0; i < this.materials.Count; i++)
                    { 
                        this.materials[i].SetFloat(this.parameter, Mathf.Lerp(this.startMask, this.endMask, value));
                    }
                }
                else
                {
                    float value = this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);

                    for (int i = 0; i < this.materials.Count; i++)
                    {
                        this.materials[i].SetFloat(this.parameter, Mathf.Lerp(this.startMask, this.endMask, value));
                    }
                }
            }
        }

        protected void GetMaterials()
        {
            // Shared materials are the assets themselves, so property changes affect every object
            // that uses them. Reading materials instead makes Unity hand out per-renderer copies,
            // so only these renderers change.
            if (useShared)
            {
                // The list is cleared first so repeated calls do not pile up duplicates.
                materials.Clear();
                for (int nRen = 0; nRen < renderers.Length; nRen++)
                {
                    for (int i = 0; i < renderers[nRen].sharedMaterials.Length; i++)
                    {
                        Material _mat = renderers[nRen].sharedMaterials[i];
                        materials.Add(_mat);
                        renderers[nRen].sharedMaterials[i] = _mat; 
                    }
                }
            }
            else
            {
                materials.Clear();

                for (int nRen = 0; nRen < renderers.Length; nRen++)
                {
                    for (int i = 0; i < renderers[nRen].materials.Length; i++)
                    {
                        Material _mat = renderers[nRen].materials[i];
                        materials.Add(_mat);
                        renderers[nRen].materials[i] = _mat; 
                    }
                }
            }
        }
    }
}
