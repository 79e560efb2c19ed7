/*
 * Rotates this object between two stored local rotations along the shortest arc, following the
 * activation or deactivation curve. OnValidate makes two toggles into one-shot buttons that
 * capture the current local rotation as start or end.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class SimpleRotableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Rotate")]
        public Quaternion startLocalRot;
        public bool updateStartLocalRot;
        public Quaternion endLocalRot;
        public bool updateEndtLocalRot;

        void OnValidate()
        {
            base.OnValidate();

            if (this.updateStartLocalRot)
            {
                // The toggle resets right after the capture, so each tick copies the rotation
                // once.
                this.startLocalRot = this.transform.localRotation;

                this.updateStartLocalRot = false;
            }

            if (this.updateEndtLocalRot)
            {
                this.endLocalRot = this.transform.localRotation;

                this.updateEndtLocalRot = false;
            }
        }
        
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if(Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            { 
                // Quaternion.Slerp clamps its factor, so curve overshoot is not applied. From 0°
                // to 90° about Y, a value of 0.5 gives 45° and a value of 1.2 gives 90°.
                this.transform.localRotation = Quaternion.Slerp(this.startLocalRot, this.endLocalRot, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
            }
            else if(Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (useSameForDeactivation)
                {
                    this.transform.localRotation = Quaternion.Slerp(this.startLocalRot, this.endLocalRot, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }
                else
                {
                    // Deactivation follows the same arc; only the curve supplying the factor
                    // differs.
                    this.transform.localRotation = Quaternion.Slerp(this.startLocalRot, this.endLocalRot, this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }
            }
        }
    }
}
