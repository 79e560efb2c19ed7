/*
 * Canvas view that forwards activate, deactivate and toggle calls to an ActivableBehaviour, which
 * is taken from the same object in the editor when the field is empty.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class ActivableCanvasView : CanvasView
    {
        [SerializeField]
        private ActivableBehaviour activable;

        private void OnValidate()
        {
            if (activable == null)
                activable = GetComponent<ActivableBehaviour>();
        }

        public override void Activate(bool suddenly = false)
            => activable.Activate(suddenly);

        public override void Deactivate(bool suddenly = false)
            => activable.Deactivate(suddenly);

        public override void Toggle() => activable.Toggle();
    }
}
