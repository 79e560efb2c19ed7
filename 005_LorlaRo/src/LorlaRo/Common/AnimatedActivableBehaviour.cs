/*
 * Turns activation into a timed progress value that runs between 0 and 1. The Activation and
 * Deactivation coroutines advance a time counter each frame and convert it to progress through
 * AnimationData. Every write to Progress passes through BeforeOnProgressChange into the subclass's
 * OnProgressChange. Deactivation either runs the activation animation backwards or plays its own
 * animation forwards, and subclasses receive a value suited to the curve in use.
 */
using UnityEngine;
using System.Collections;


namespace LorlaRo.Common
{
    public abstract class AnimatedActivableBehaviour : ActivableBehaviour
    {
        [Header("AnimatedActivableBehaviour")]
        public bool autoActivateOnStart;
        public bool autoActivateOnEnable;

        public bool loop;

        [Header("Animations")]
        [SerializeField]
        protected AnimationData activationAnimation;

        [SerializeField]
        protected AnimationData deactivationAnimation;

        [SerializeField]
        protected bool useSameForDeactivation = true;

        [Space(5)]
        [SerializeField]
        protected bool resetProgressOnDeactivate = true;

        /// <summary>
        /// _progress is not clamped; the coroutines can overshoot 0 or 1 on their last frame.
        /// </summary>
        [SerializeField]
        protected float _progress;

        [SerializeField]
        protected float inOrOutAnimationProgress;

        protected abstract void OnProgressChange(float inOrOutAnimationProgress);

        public AnimationData ActivationAnimation { get { return activationAnimation; } set { activationAnimation = value; } }

        public AnimationData DeactivationAnimation { get { return deactivationAnimation; } set { deactivationAnimation = value; } }

        public float Progress
        {
            // The assignment must come before BeforeOnProgressChange, which reads Progress to
            // compute the value passed on.
            set
            {
                _progress = value;
                BeforeOnProgressChange();
                OnProgressChange(inOrOutAnimationProgress);
            }
            get
            {
                return _progress;
            }
        }

        protected new void OnEnable()
        {
            base.OnEnable();

            // The started check keeps the first enable from activating; Start already activates
            // when autoActivateOnEnable is set.
            if (started)
            {
                if (autoActivateOnEnable)
                {
                    Activate();
                }
            }
        }

        protected new void Start()
        {
            base.Start();
            if (autoActivateOnEnable|| autoActivateOnStart)
            {
                Activate();
            }


        }

        protected override IEnumerator Activation()
        {
            // Starting from the time that matches the current Progress lets an interrupted
            // transition resume where it stopped, e.g. lenght 2 and Progress 0.25 give 0.5 s.
            float progressTime = activationAnimation.GetProgressTime(Progress);

            while (Progress < 1)
            {
                progressTime += Time.deltaTime;
                Progress = (activationAnimation.GetProgress(progressTime));
                yield return null;
            }

        }

        protected override IEnumerator Deactivation()
        {

            if(useSameForDeactivation)
            {

                float progressTime = activationAnimation.GetProgressTime(Progress);
                while (Progress >0)
                {
                    progressTime -= Time.deltaTime;
                    Progress =  (activationAnimation.GetProgress(progressTime));
                    yield return null;
                }
            }
            else
            {
                // The separate animation counts forwards from the time matching 1 - Progress:
                // Progress 0.6 with lenght 2 starts at 0.8 s, and Progress reaches 0 at 2 s.
                float progressTime = deactivationAnimation.GetProgressTime(1-Progress);
                while (Progress >0)
                {
                    progressTime += Time.deltaTime;
                    Progress =  1 - (deactivationAnimation.GetProgress(progressTime));
                    yield return null;
                }
            }


        }

        protected override void OnActivating()
        {
        }

        protected override void OnActive()
        {
            // Snaps any overshoot, such as 1.013 from the last frame, back to exactly 1.
            Progress = 1;
            if (loop)
            {
                Deactivate(true);
                Activate();
            }
        }

        protected override void OnDeactivating(){

        }
        protected override void OnDeactive()
        {
            // Without the reset, the next Activation resumes from the kept Progress instead of
            // from 0.
            if (resetProgressOnDeactivate)
            {
                Progress = 0;
            }
        }
        protected void BeforeOnProgressChange()
        {
            inOrOutAnimationProgress = Progress;

            if (Status == ActivationStatus.Deactivating || Status == ActivationStatus.Deactive)
            {
                if (!useSameForDeactivation)
                {
                    // Flipping the value makes the separate deactivation curve be read from 0
                    // upwards, e.g. Progress 0.6 gives 0.4.
                    inOrOutAnimationProgress = 1 - Progress;
                }
            }
        }
    }
}
