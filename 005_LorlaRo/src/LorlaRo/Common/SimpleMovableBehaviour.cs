/*
 * Moves this object's transform between two stored positions using the activation or deactivation
 * curve. OnValidate makes updateStartLocalPos and updateEndtLocalPos one-shot toggles that capture
 * the current local position. useWorldSpace switches the output from localPosition to position,
 * while the stored points stay whatever values were captured or typed.
 */
using UnityEngine;
using UnityEngine.UI; 

namespace LorlaRo.Common
{
    public class SimpleMovableBehaviour : AnimatedActivableBehaviour
    {
        [Header("Move")]
        public Vector3 startLocalPos;
        public bool updateStartLocalPos;
        public Vector3 endLocalPos;
        public bool updateEndtLocalPos;

        /// <summary>
        /// When this is set, the two stored points are written as world positions. The capture
        /// toggles still copy local positions, so under a moved or scaled parent a captured point
        /// maps to a different place in world space.
        /// </summary>
        public bool useWorldSpace;

        void OnValidate()
        {
            base.OnValidate();

            if (this.updateStartLocalPos)
            {
                // The toggle resets straight after copying, so each tick captures the position
                // once.
                this.startLocalPos = this.transform.localPosition;

                this.updateStartLocalPos = false;
            }

            if (this.updateEndtLocalPos)
            {
                this.endLocalPos = this.transform.localPosition;

                this.updateEndtLocalPos = false;
            }
        }
        
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if(Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                if(!this.useWorldSpace)
                { 
                    // LerpUnclamped lets the curve overshoot. From (0,0,0) to (10,0,0), a curve
                    // value of 1.2 places the object at (12,0,0) and -0.1 places it at (-1,0,0).
                    this.transform.localPosition = Vector3.LerpUnclamped(this.startLocalPos, this.endLocalPos, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }
                else
                {
                    this.transform.position = Vector3.LerpUnclamped(this.startLocalPos, this.endLocalPos, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                }
            }
            else if(Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (!this.useWorldSpace)
                {
                    if (useSameForDeactivation)
                    {
                        this.transform.localPosition = Vector3.LerpUnclamped(this.startLocalPos, this.endLocalPos, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                    else
                    {
                        // Deactivation keeps the same start-to-end path, still unclamped; only the
                        // curve changes.
                        this.transform.localPosition = Vector3.LerpUnclamped(this.startLocalPos, this.endLocalPos, this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                }
                else
                {
                    if (useSameForDeactivation)
                    {
                        this.transform.position = Vector3.LerpUnclamped(this.startLocalPos, this.endLocalPos, this.activationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                    else
                    {
                        this.transform.position = Vector3.LerpUnclamped(this.startLocalPos, this.endLocalPos, this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress));
                    }
                }
            }
        }

    }
}
