/*
 * Makes one ActivableBehaviour stand for a list of others. A sudden Activate or Deactivate first
 * switches every non-null member suddenly, then the group itself; an animated call only runs the
 * group's own Activation() or Deactivation(), which subclasses supply.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// An ActivableBehaviour that stands for a set of others. Its subclasses order the animated
    /// transitions; a sudden call reaches every object of the set at once.
    /// </summary>
    public abstract class ActivableGroup : ActivableBehaviour
    {
        [Header("ActivableGroup")]
        [SerializeField]
        protected List<ActivableBehaviour> activableObjects = new List<ActivableBehaviour>();

        public override void Activate(bool suddenly = false)
        {
            // Members are reached only when the caller passes sudden; a call that base turns
            // sudden because the group is inactive in the hierarchy leaves them as they are.
            if (suddenly)
            {
                foreach (ActivableBehaviour activableBehaviour in activableObjects)
                {
                    if (activableBehaviour != null)
                    {
                        activableBehaviour.Activate(true);
                    }
                }
            }
            base.Activate(suddenly);
        }

        public override void Deactivate(bool suddenly = false)
        {
            if (suddenly)
            {
                foreach (ActivableBehaviour activableBehaviour in activableObjects)
                {
                    if (activableBehaviour != null)
                    {
                        activableBehaviour.Deactivate(true);
                    }
                }
            }
            base.Deactivate(suddenly);
        }

        /// <summary>
        /// The group has no handlers of its own; each member runs its handlers through its own
        /// calls.
        /// </summary>
        protected override void OnActivating()
        {
        }

        protected override void OnActive()
        {
        }

        protected override void OnDeactivating()
        {
        }

        protected override void OnDeactive()
        {
        }
    }
}
