using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// A CanvasFadeView driven as an activable (Status, Activate, Deactivate through
    /// FadeViewActivableProxy); ActivationAnimation gives the length of one fade, which is the
    /// inverse of the view's fade speed.
    /// </summary>
    public class ActivableCanvasFadeView : FadeViewActivableProxy
    {
        public AnimationData ActivationAnimation
        {
            get
            {
                return new AnimationData(null, 1f / view.defaultFadeSpeed);
            }
        }
    }
}
