/*
 * Scales this object's transform from an animation curve, reaching targetScale when the curve
 * value is 1. Each axis raises the curve value to its own exponent in scaleAxisPower, so the axes
 * can grow at different rates from one curve. OnValidate offers a one-shot toggle that captures
 * the current local scale as the target.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class ScalableBehaviour : AnimatedActivableBehaviour
    { 
        [Header("Scalable")]
        [SerializeField] private Vector3 targetScale = Vector3.one;
        /// <summary>
        /// This is the exponent applied to the curve value on each axis, and 1 keeps that axis
        /// linear. With a value of 0.5, a power-2 axis gets a quarter of its target scale while a
        /// power-1 axis gets half.
        /// </summary>
        [SerializeField] private Vector3 scaleAxisPower = Vector3.one;
        [SerializeField] private bool updateTargetScale;

        protected void OnValidate()
        {
            base.OnValidate();

            if (updateTargetScale)
            {
                targetScale = this.transform.localScale;

                updateTargetScale = false;
            }
        } 
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                // Scale is the target multiplied by the value raised to the axis power, with no
                // start scale, so a value of 0 collapses every axis whose power is positive to
                // zero. Mathf.Pow of a negative value with a fractional power gives NaN, so curves
                // that dip below 0 only work with whole-number powers.
                this.transform.localScale = new Vector3(
                      targetScale.x * Mathf.Pow(value, scaleAxisPower.x)
                    , targetScale.y * Mathf.Pow(value, scaleAxisPower.y)
                    , targetScale.z * Mathf.Pow(value, scaleAxisPower.z)
                );
            }
            else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (useSameForDeactivation)
                {
                    float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                    this.transform.localScale = new Vector3(
                          targetScale.x * Mathf.Pow(value, scaleAxisPower.x)
                        , targetScale.y * Mathf.Pow(value, scaleAxisPower.y)
                        , targetScale.z * Mathf.Pow(value, scaleAxisPower.z)
                    );
                }
                else
                {
                    // Deactivation reuses the same formula; only the curve supplying value
                    // changes.
                    float value = this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);

                    this.transform.localScale = new Vector3(
                          targetScale.x * Mathf.Pow(value, scaleAxisPower.x)
                        , targetScale.y * Mathf.Pow(value, scaleAxisPower.y)
                        , targetScale.z * Mathf.Pow(value, scaleAxisPower.z)
                    );
                }
            }
        }

    }
}
