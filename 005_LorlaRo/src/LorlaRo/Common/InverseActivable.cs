/*
 * Keeps another activable in the opposite state: activating this one deactivates the target, and
 * deactivating it activates the target. Each transition waits while the target is still moving the
 * other way. The final callbacks then force the target with suddenly set to true.
 */
using UnityEngine;
using System.Collections;


namespace LorlaRo.Common
{
    public class InverseActivable : ActivableBehaviour
    {
        [Header("InverseActivable")]
        public ActivableBehaviour activableBehaviour;

        protected override IEnumerator Activation()
        {
            // Waits only while the target is Deactivating, so this activation ends once the
            // target's deactivation has finished.
            while (activableBehaviour.Status == ActivationStatus.Deactivating)
            {
                yield return null;
            }
        }

        protected override IEnumerator Deactivation()
        {
            while (activableBehaviour.Status == ActivationStatus.Activating)
            {
                yield return null;
            }
        }

        protected override void OnActivating()
        {
        }

        protected override void OnActive()
        {
            activableBehaviour.Deactivate(true);
        }

        protected override void OnDeactivating()
        {
        }


        protected override void OnDeactive()
        {
            activableBehaviour.Activate(true);
        }

        public override void Activate(bool suddenly = false)
        {
            activableBehaviour.Deactivate();
            base.Activate(suddenly);
        }
        public override void Deactivate(bool suddenly = false)
        {
            activableBehaviour.Activate();
            base.Deactivate(suddenly);
        }
    }
}
