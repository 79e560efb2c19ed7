using System;
using System.Collections;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Base of everything that is shown and hidden through a transition: Activate runs Activation()
    /// as a coroutine between Activating and Active, Deactivate runs Deactivation() between
    /// Deactivating and Deactive. A sudden call passes through the transitional status to the final
    /// one in the same frame, without running the transition.
    /// </summary>
    public abstract class ActivableBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Raised on every status assignment, transitional ones included.
        /// </summary>
        public event Action<ActivationStatus> ActivationStatusChange = (a) => { };

        [Header("ActivableBehaviour")]
        [SerializeField]
        protected ActivationStatus _status = ActivationStatus.Deactive;

        public ActivationStatus Status
        {
            get { return _status; }
            protected set
            {
                _status = value;
                ActivationStatusChange(_status);
            }
        }

        /// <summary>
        /// What a call does while the object is inactive in the hierarchy, where no coroutine can
        /// run.
        /// </summary>
        [SerializeField]
        protected IfNotActiveInHierarchyActivationType ifNotActiveInHierarchyActivationType = IfNotActiveInHierarchyActivationType.ActivateSuddenly;

        [SerializeField]
        protected IfNotDeactiveInHierarchyActivationType ifNotDeactiveInHierarchyActivationType = IfNotDeactiveInHierarchyActivationType.DeactivateSuddenly;

        /// <summary>
        /// Set by Start, so OnEnable can tell the first enable from later ones.
        /// </summary>
        protected bool started;

        private bool mustActivateOnEnable;

        private Coroutine transitionCoroutine;

        private IEnumerator transition;

        protected abstract IEnumerator Activation();

        protected abstract IEnumerator Deactivation();

        protected abstract void OnActivating();

        protected abstract void OnActive();

        protected abstract void OnDeactivating();

        protected abstract void OnDeactive();

        protected void OnValidate()
        {
        }

        protected void Start()
        {
            started = true;
        }

        /// <summary>
        /// Runs an activation asked for while the hierarchy was inactive (ActivateOnEnable).
        /// </summary>
        protected void OnEnable()
        {
            if (mustActivateOnEnable)
            {
                mustActivateOnEnable = false;
                Activate();
            }
        }

        /// <summary>
        /// Starts the activation from wherever the last transition stopped; a running
        /// deactivation is cut off.
        /// </summary>
        public virtual void Activate(bool suddenly = false)
        {
            if (!suddenly && !gameObject.activeInHierarchy)
            {
                switch (ifNotActiveInHierarchyActivationType)
                {
                    case IfNotActiveInHierarchyActivationType.ActivateSuddenly:
                        suddenly = true;
                        break;
                    case IfNotActiveInHierarchyActivationType.ActivateOnEnable:
                        mustActivateOnEnable = true;
                        return;
                    default:
                        return;
                }
            }

            StopTransition();
            mustActivateOnEnable = false;
            Status = ActivationStatus.Activating;
            OnActivating();

            if (suddenly)
            {
                Status = ActivationStatus.Active;
                OnActive();
            }
            else
            {
                StartTransition(Transition(Activation(), ActivationStatus.Active));
            }
        }

        /// <summary>
        /// Starts the deactivation from wherever the last transition stopped; a running activation
        /// is cut off.
        /// </summary>
        public virtual void Deactivate(bool suddenly = false)
        {
            mustActivateOnEnable = false;
            if (!suddenly && !gameObject.activeInHierarchy)
            {
                if (ifNotDeactiveInHierarchyActivationType == IfNotDeactiveInHierarchyActivationType.DoNotDeactivate)
                {
                    return;
                }
                suddenly = true;
            }

            StopTransition();
            Status = ActivationStatus.Deactivating;
            OnDeactivating();

            if (suddenly)
            {
                Status = ActivationStatus.Deactive;
                OnDeactive();
            }
            else
            {
                StartTransition(Transition(Deactivation(), ActivationStatus.Deactive));
            }
        }

        /// <summary>
        /// A behaviour on its way in goes out, anything else comes in.
        /// </summary>
        public virtual void Toggle()
        {
            if (Status == ActivationStatus.Active || Status == ActivationStatus.Activating)
            {
                Deactivate();
            }
            else
            {
                Activate();
            }
        }

        /// <summary>
        /// A transition that ends within its first step (and may start the next one from its
        /// final handler) is not kept as the running one.
        /// </summary>
        private void StartTransition(IEnumerator routine)
        {
            transition = routine;
            Coroutine coroutine = StartCoroutine(routine);
            if (transition == routine)
            {
                transitionCoroutine = coroutine;
            }
        }

        private void StopTransition()
        {
            if (transitionCoroutine != null)
            {
                StopCoroutine(transitionCoroutine);
            }
            transitionCoroutine = null;
            transition = null;
        }

        /// <summary>
        /// Runs the transition to its end, then sets the final status and calls its handler.
        /// </summary>
        private IEnumerator Transition(IEnumerator steps, ActivationStatus finalStatus)
        {
            yield return steps;

            transition = null;
            transitionCoroutine = null;
            Status = finalStatus;
            if (finalStatus == ActivationStatus.Active)
            {
                OnActive();
            }
            else
            {
                OnDeactive();
            }
        }
    }
}
