/*
 * Pairs an easing curve with a duration and converts between elapsed time, normalized progress and
 * curve value.
 */
using UnityEngine;
using System;


namespace LorlaRo.Common
{
    [Serializable]
    public class AnimationData
    {
        public AnimationCurve curve;
        public float lenght;



        public AnimationData(AnimationCurve curve, float lenght)
        {
            this.lenght = lenght;
            this.curve = curve;
        }

        /// <summary>
        /// Divides by lenght without clamping: with lenght 2, 0.5 s gives 0.25 and 3 s gives 1.5,
        /// while a lenght of 0 yields infinity or NaN.
        /// </summary>
        public float GetProgress(float progressTime)
        {
            return progressTime / lenght;
        }

        public float GetProgressTime(float normalizedProgress)
        {
            return lenght * normalizedProgress;
        }

        public float GetCurveValue(float progress)
        {
            return curve.Evaluate(progress);
        }

        public float GetCurveValueFromProgressTime(float progressTime)
        {
            return curve.Evaluate(GetProgress(progressTime));
        }
    }
}
