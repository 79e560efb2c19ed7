using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// A coroutine that is a node of a tree: nested coroutines started under it are its children, and
    /// stopping a node stops every node below it. A node dies when it is stopped, or when its routine
    /// has ended and every tracked child has died; coroutineDead is raised once, at death.
    /// </summary>
    [Serializable]
    public class NestableCoroutine
    {
        [SerializeField]
        CoroutineStatus _status = CoroutineStatus.Starting;

        /// <summary>
        /// A tracked node keeps its parent waiting (WaitingNested) until it dies.
        /// </summary>
        [SerializeField]
        bool _isTrackable;

        MonoBehaviour owner;
        NestableCoroutine parent;
        Coroutine coroutine;
        readonly List<NestableCoroutine> children = new List<NestableCoroutine>();

        /// <summary>
        /// Raised once when the node dies, whether it ended or was stopped.
        /// </summary>
        public event Action<NestableCoroutine> coroutineDead = delegate { };

        public CoroutineStatus Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        /// <summary>
        /// The engine coroutine of the node, done when the node has ended, so it can be yielded.
        /// </summary>
        public static explicit operator Coroutine(NestableCoroutine nestableCoroutine)
        {
            return nestableCoroutine.coroutine;
        }

        /// <summary>
        /// Links the node under its parent; a node asked under a dead parent is born dead.
        /// </summary>
        internal void Attach(MonoBehaviour owner, NestableCoroutine parent, bool isTrackable)
        {
            this.owner = owner;
            this.parent = parent;
            _isTrackable = isTrackable;

            if (parent != null)
            {
                if (parent.Status == CoroutineStatus.Dead)
                {
                    Die();
                    return;
                }

                parent.children.Add(this);
            }
        }

        /// <summary>
        /// Runs the routine on the owner; the first step runs at once, as StartCoroutine does.
        /// </summary>
        internal Coroutine Run(IEnumerator routine)
        {
            if (Status != CoroutineStatus.Starting)
            {
                return null;
            }

            Status = CoroutineStatus.Running;
            Coroutine started = owner.StartCoroutine(Body(routine));

            // A routine that stopped its own node during the first step is stopped here, since the node
            // did not know its engine coroutine yet.
            if (Status == CoroutineStatus.Dead)
            {
                owner.StopCoroutine(started);
            }
            else
            {
                coroutine = started;
            }

            return started;
        }

        IEnumerator Body(IEnumerator routine)
        {
            yield return routine;

            if (Status == CoroutineStatus.Dead)
            {
                yield break;
            }

            Status = CoroutineStatus.MaybeFinisced;

            while (HasLiveTrackedChild())
            {
                Status = CoroutineStatus.WaitingNested;
                yield return null;
            }

            if (Status != CoroutineStatus.Dead)
            {
                Status = CoroutineStatus.Finisced;
                coroutine = null;
                Die();
            }
        }

        bool HasLiveTrackedChild()
        {
            foreach (NestableCoroutine child in children)
            {
                if (child._isTrackable && child.Status != CoroutineStatus.Dead)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops the children first, then the node's own engine coroutine; a dead node is left as it is.
        /// </summary>
        internal void Stop()
        {
            if (Status == CoroutineStatus.Dead)
            {
                return;
            }

            foreach (NestableCoroutine child in new List<NestableCoroutine>(children))
            {
                child.Stop();
            }

            if (coroutine != null && owner != null)
            {
                owner.StopCoroutine(coroutine);
            }

            coroutine = null;
            OnStopped();
            Die();
        }

        /// <summary>
        /// Hook run when the node is stopped, before it dies.
        /// </summary>
        protected virtual void OnStopped()
        {
        }

        void Die()
        {
            Status = CoroutineStatus.Dead;

            if (parent != null)
            {
                parent.children.Remove(this);
            }

            coroutineDead(this);
        }
    }
}
