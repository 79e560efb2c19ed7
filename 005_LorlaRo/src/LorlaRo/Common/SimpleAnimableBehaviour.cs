/*
 * Plays Animator states by pushing curve values into float parameters instead of letting time
 * drive them. Activation writes progressParam. Deactivation writes either progressParam from the
 * activation curve, or deactivationProgressParam as one minus the deactivation curve. The state
 * callbacks switch the Animator on while a transition runs and, if the flags allow, off once it
 * settles.
 */
using UnityEngine;
using UnityEngine.UI;
 

namespace LorlaRo.Common
{
    public class SimpleAnimableBehaviour : AnimatedActivableBehaviour
    {
        [Header("AnimableBehaviour")]
        public Animator animator;
        public bool disableAnimatorIfDeactive = true;
        public bool disableAnimatorIfActive = true;

        [Header("Activation")]
        public string progressParam = "Progress";

        [Header("Deactivation")]
        public string deactivationProgressParam = "DeactivationProgress";
        [Space(10)]
        public string deactivatingParam = "Deactivating";

        /// <summary>
        /// This field is set only when Start creates a new override controller, and OnDestroy uses
        /// it to release that controller.
        /// </summary>
        protected AnimatorOverrideController animatorOverrideController;
        
        void OnValidate()
        {
            base.OnValidate();

            if(animator == null)
            {
                animator = GetComponent<Animator>();
            }
        }

        protected void Start()
        {
            base.Start();

            // If the current controller is not already an AnimatorOverrideController, it is
            // wrapped in a new one that this component creates and later destroys.
            if(animator.runtimeAnimatorController as AnimatorOverrideController == null)
            {
                animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
                animator.runtimeAnimatorController = animatorOverrideController;
            }
        }

        private void OnDestroy()
        {
            if(animatorOverrideController != null)
            {
                // Only the controller created in Start is destroyed; when the Animator already had
                // an override controller, this field stays null and nothing is destroyed.
                Destroy(animatorOverrideController);
            }
        }

        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if(Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {
                float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                this.animator.SetFloat(this.progressParam, value);
            }
            else if(Status == ActivationStatus.Deactivating || Status == ActivationStatus.Inactive)
            {
                if (useSameForDeactivation)
                {
                    float value = this.activationAnimation.GetCurveValue(inOrOutAnimationProgress);

                    this.animator.SetFloat(this.progressParam, value);
                }
                else
                {
                    float value = this.deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);

                    // The value is inverted, so the deactivation parameter runs opposite to the
                    // curve: a curve value of 0.2 writes 0.8.
                    this.animator.SetFloat(this.deactivationProgressParam, 1 -  value);
                }
            }
        }

        protected override void OnActive()
        {
            base.OnActive();

            if(this.disableAnimatorIfActive)
            {
                // Switching the Animator off once active stops it updating. OnActivating and
                // OnDeactivating switch it back on before the next transition.
                this.animator.enabled = false;
            }
        }

        protected  override void OnActivating()
        {
            // The Animator is enabled before the base handling runs, so it is already running when
            // the transition starts.
            animator.enabled = true;
            base.OnActivating();
        }
        protected override void OnDeactivating()
        {
            animator.enabled = true;
            base.OnDeactivating();
        }

        protected override void OnDeactive()
        {
            base.OnDeactive();

            if(this.disableAnimatorIfDeactive)
            {
                this.animator.enabled = false;
            }
        }
    }
}
