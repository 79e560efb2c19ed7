/*
 * Adapts a CanvasFadeView to the ActivableBehaviour lifecycle. The activation and deactivation
 * coroutines start a gradual fade, then yield each frame until the view reports Active or
 * Deactive. The OnActive and OnDeactive hooks apply the end state instantly, and the two
 * in-between hooks do nothing.
 */
using System.Collections;
using UnityEngine;

namespace LorlaRo.Common
{
    public class FadeViewActivableProxy : ActivableBehaviour
    {
        [Header("FedeViewActivableProxy")]
        public CanvasFadeView view;

        protected void OnValidate() 
        { 
            base.OnValidate();

            if (view == null)
                view = GetComponent<CanvasFadeView>();
        }

        // ======================================================
        // LOGIC
        // ======================================================

        protected void Awake()
        {
            if (view == null)
                view = GetComponent<CanvasFadeView>();
        }

        protected override IEnumerator Activation()
        {
            view.Activate(suddenly: false);
            // Yielding null resumes the loop on the next frame, so the coroutine ends only when
            // the view's own status reaches the target.
            while (view.Status != FadeViewStatus.Active)
                yield return null;
        }

        protected override IEnumerator Deactivation()
        {
            view.Deactivate(suddenly: false);
            while (view.Status != FadeViewStatus.Deactive)
                yield return null;
        }


        protected override void OnActivating() { }
        protected override void OnActive() => view.Activate(suddenly: true);
        protected override void OnDeactivating() { }
        protected override void OnDeactive() => view.Deactivate(suddenly: true);
    }
}
