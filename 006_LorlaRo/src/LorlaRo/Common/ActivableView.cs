/*
 * Canvas view driven by an ActivableBehaviour. It forwards activate and deactivate calls, exposes
 * the behaviour's status, and subscribes to its status-change event so subclasses can react by
 * overriding the handler. The behaviour is looked up on the same object in the editor and again in
 * Awake.
 */
namespace LorlaRo.Common
{
    public class ActivableView : CanvasView
    {
        public ActivableBehaviour activable;

        public ActivationStatus ViewActivationStatus { get => activable.Status; }

        protected void OnValidate()
        {
            if (activable == null)
                activable = GetComponent<ActivableBehaviour>();
        }

        // ======================================================
        // LOGIC
        // ======================================================

        protected void Awake()
        {
            if (activable == null)
                activable = GetComponent<ActivableBehaviour>();

            activable.ActivationStatusChange += OnActivationStatusChange;
        }

        /// <summary>
        /// Removes the handler added in Awake, so the behaviour keeps no delegate pointing at this
        /// destroyed view.
        /// </summary>
        protected void OnDestroy() { activable.ActivationStatusChange -= OnActivationStatusChange; }

        protected virtual void OnActivationStatusChange(ActivationStatus activationStatus) { }

        public override void Activate(bool suddenly = false) => activable.Activate(suddenly);

        public override void Deactivate(bool suddenly = false) => activable.Deactivate(suddenly);

        /// <summary>
        /// Deactive or Deactivating counts as off, so a view that is fading out is turned back on;
        /// any other status, including Activating, is turned off.
        /// </summary>
        public override void Toggle()
        {
            if (ViewActivationStatus == ActivationStatus.Deactive ||
                ViewActivationStatus == ActivationStatus.Deactivating)
                Activate();
            else
                Deactivate();
        }
    }
}
