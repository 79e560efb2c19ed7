/*
 * Plays an Animator's activation and deactivation clips by driving Animator float parameters with
 * the progress value that AnimatedActivableBehaviour passes to OnProgressChange. At Start the
 * controller is wrapped in an AnimatorOverrideController. The configured clips can then be swapped
 * into the slots named by actiavtionDefaultAnimName and deactiavtionDefaultAnimName. The
 * deactivatingParam bool tells the controller which of the two progress parameters to follow. The
 * status callbacks turn the Animator on only while a transition runs.
 */
using UnityEngine;

namespace LorlaRo.Common
{

    public class AnimableBehaviour : AnimatedActivableBehaviour
    {
        [Header("AnimableBehaviour")]
        public Animator animator;

        public AnimationClip activationAnimationClip;    
        /// <summary>
        /// Inspector toggle used as a button: when set, OnValidate copies
        /// activationAnimationClip.length into activationAnimation.lenght and clears the flag
        /// again; the deactivation toggle below works the same way.
        /// </summary>
        public bool updateLengthWithAnimationLenght;

        /// <summary>
        /// Turns the Animator off once Deactive is reached, after the final progress value has been
        /// written.
        /// </summary>
        public bool disableAnimatorIfDeactive = true;

        public AnimationClip deactivationAnimationClip;
        public bool updateLengthWithDeactivationAnimationLenght;
        public bool disableAnimatorIfActive = true;

        protected AnimatorOverrideController animatorOverrideController;

        [Header("Activation")]
        public string actiavtionDefaultAnimName = "Activation";
        public string progressParam = "Progress";

        [Header("Deactivation")]
        public string deactiavtionDefaultAnimName = "Deactivation";
        public string deactivationProgressParam = "DeactivationProgress";

        [Space(10)]
        public string deactivatingParam = "Deactivating";

        void OnValidate()
        {
            base.OnValidate();

            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }


            if (updateLengthWithAnimationLenght)
            {
                activationAnimation.lenght = activationAnimationClip.length;
                updateLengthWithAnimationLenght = false;
            }

            if (updateLengthWithDeactivationAnimationLenght)
            {
                deactivationAnimation.lenght = deactivationAnimationClip.length;
                updateLengthWithDeactivationAnimationLenght = false;
            }
        }

        protected new void Start()
        {

            base.Start();

            // Only a controller that is not already an override gets wrapped; the wrapper is kept
            // in the field so OnDestroy destroys just the instance made here, not one assigned
            // from outside.
            if (animator.runtimeAnimatorController as AnimatorOverrideController == null)
            {
                animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
                animator.runtimeAnimatorController = animatorOverrideController;
            }

        }

        void OnDestroy()
        {
            if (animatorOverrideController != null)
            {
                Destroy(animatorOverrideController);
            }
        }

        /// <summary>
        /// Each branch first puts the right clip into its override slot, comparing before assigning
        /// so the slot is not rewritten every frame, then sets deactivatingParam and writes the
        /// curve value into a float parameter.
        /// </summary>
        protected override void OnProgressChange(float inOrOutAnimationProgress)
        {
            if (Status == ActivationStatus.Activating || Status == ActivationStatus.Active)
            {

                AnimatorOverrideController animatorOverrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
                if (animatorOverrideController != null)
                {
                    if (animatorOverrideController[actiavtionDefaultAnimName] != activationAnimationClip)
                    {
                        animatorOverrideController[actiavtionDefaultAnimName] = activationAnimationClip;
                    }
                }

                if (animator.GetBool(deactivatingParam))
                {
                    animator.SetBool(deactivatingParam, false);
                }

                float value = activationAnimation.GetCurveValue(inOrOutAnimationProgress);
                animator.SetFloat(progressParam, value);
            }
            else if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Deactive)
            {
                // With a shared animation the activation clip and progressParam are reused, so
                // deactivation scrubs the activation clip backwards as the incoming progress falls
                // from 1 to 0.
                if (useSameForDeactivation)
                {
                    AnimatorOverrideController animatorOverrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
                    if (animatorOverrideController != null)
                    {
                        if (animatorOverrideController[actiavtionDefaultAnimName] != activationAnimationClip)
                        {
                            animatorOverrideController[actiavtionDefaultAnimName] = activationAnimationClip;
                        }
                    }

                    if (animator.GetBool(deactivatingParam))
                    {
                        animator.SetBool(deactivatingParam, false);
                    }

                    float value = activationAnimation.GetCurveValue(inOrOutAnimationProgress);
                    animator.SetFloat(progressParam, value);
                }
                else
                {

                    AnimatorOverrideController animatorOverrideController = animator.runtimeAnimatorController as AnimatorOverrideController;

                    if (animatorOverrideController != null)
                    {
                        if (animatorOverrideController[deactiavtionDefaultAnimName] != deactivationAnimationClip)
                        {
                            animatorOverrideController[deactiavtionDefaultAnimName] = deactivationAnimationClip;
                        }
                    }

                    if (!animator.GetBool(deactivatingParam))
                    {
                        animator.SetBool(deactivatingParam, true);
                    }



                    // Here inOrOutAnimationProgress is 1 - Progress and rises during deactivation;
                    // writing 1 - value makes the parameter fall, e.g. input 0.25 on a linear
                    // curve gives 0.25 and a parameter of 0.75.
                    float value = deactivationAnimation.GetCurveValue(inOrOutAnimationProgress);
                    animator.SetFloat(deactivationProgressParam, 1 - value);
                }
            }

        }

        protected override void OnActive()
        {
            // base.OnActive runs first because it sets Progress to 1, which writes the final
            // parameter value while the Animator is still enabled.
            base.OnActive();
            if (disableAnimatorIfActive)
            {
                animator.enabled = false;
            }
        }

        protected override void OnActivating()
        {
            // The Animator is enabled before the base call so parameter changes made during the
            // transition take effect.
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
            // base.OnDeactive may reset Progress to 0; that last write happens before the Animator
            // is switched off.
            base.OnDeactive();
            if (disableAnimatorIfDeactive)
            {
                animator.enabled = false;
            }
        }


    }
}
