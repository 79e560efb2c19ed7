/*
 * Activates and deactivates a set of child activables one after another with per-entry delays,
 * then waits until every enabled entry has reached the target status. OnValidate can rebuild the
 * entry list and activableObjects from the children. Activation walks the list forwards;
 * Deactivation walks either the same list or a separate one backwards, using its own delay field.
 * Each AnimatedActivableGroupListData entry holds the enable flag, the target, both delays and the
 * suddenly flag passed to each call.
 */
using UnityEngine;
using System.Collections;
using System;
using Malee;
namespace LorlaRo.Common
{
    public class AnimatedActivableGroup : ActivableGroup
    {
        [Header("AnimatedActivableGroup")]
        public bool autoActivateOnStart;
        public bool autoActivateOnEnable;
        public bool loop;
        [Header("AnimatedActivablesGroupList")]
        [SerializeField]
        protected bool updateList;

        [SerializeField]
        [Reorderable(singleLine = true)]
        protected AnimatedActivablesGroupList animatedActivablesGroupList;

        [SerializeField]
        protected bool useDeactivationList;

        [SerializeField]
        [Reorderable(singleLine = true)]
        protected AnimatedActivablesGroupList animatedDeactivablesGroupList;

        protected void OnValidate()
        {
            base.OnValidate();

            // The rebuild includes inactive children (the true argument) and skips this group
            // itself; new entries are enabled with zero delays, so all children start at once
            // until the delays are edited.
            if (updateList)
            {
                animatedActivablesGroupList.Clear();
                activableObjects.Clear();
                foreach (ActivableBehaviour activableBehaviour in GetComponentsInChildren<ActivableBehaviour>(true))
                {
                    if (activableBehaviour != this)
                    {
                        AnimatedActivableGroupListData animatedActivableGroupListData = new AnimatedActivableGroupListData();
                        animatedActivableGroupListData.enable = true;
                        animatedActivableGroupListData.activableBehaviour =  activableBehaviour;
                        animatedActivablesGroupList.Add(animatedActivableGroupListData);
                        activableObjects.Add(activableBehaviour );
                    }
                }
                updateList = false;
            }
        }

        protected void OnEnable()
        {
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

            if (autoActivateOnEnable || autoActivateOnStart)
            {
                Activate();
            }


        }

        protected override void OnActive()
        {
            base.OnActive();
            // With loop set, reaching Active calls Deactivate(true) and then Activate() so the
            // group runs again.
            if (loop)
            {
                Deactivate(true);
                Activate();
            }
        }

        protected override IEnumerator Activation()
        {
            // Delay rule: a positive timeSinceLast waits that many seconds, -1 waits for the
            // previous entry to reach Active, and 0 or any other negative value activates at once.
            // Example: A at 0, B at 0.5 and C at -1 activate A at once, B half a second later,
            // then C once B is Active.
            for (int i = 0; i < animatedActivablesGroupList.Count; i++)
            {
                if (animatedActivablesGroupList[i].enable)
                {

                    if (animatedActivablesGroupList[i].timeSinceLast > 0)
                    {
                        yield return new WaitForSeconds(animatedActivablesGroupList[i].timeSinceLast);
                    }
                    else if (animatedActivablesGroupList[i].timeSinceLast == -1 && i != 0)
                    {
                        // The previous entry is only waited on when it is enabled, since a disabled
                        // entry is never activated here.
                        var lastBehaviour = animatedActivablesGroupList[i - 1].activableBehaviour;
                        if (lastBehaviour != null && animatedActivablesGroupList[i - 1].enable)
                        {
                            while (lastBehaviour.Status != ActivationStatus.Active)
                            {
                                yield return null;
                            }
                        }
                    }

                    if (animatedActivablesGroupList[i].activableBehaviour != null)
                    {
                        animatedActivablesGroupList[i].activableBehaviour.Activate(animatedActivablesGroupList[i].suddenly);
                    }
                }
            }

            // The loop above only starts the entries; this wait keeps the coroutine running until
            // all enabled entries with a target report Active.
            while (!ActivableObjectsInGroupAreInSpecificStatus(ActivationStatus.Active))
            {
                yield return null;
            }
        }

        protected override IEnumerator Deactivation()
        {

            var activablesGroupList = animatedActivablesGroupList;

            if (useDeactivationList)
            {
                activablesGroupList = animatedDeactivablesGroupList;
            }

            // Deactivation runs from the last entry to the first, so with -1 an entry waits on the
            // entry at i + 1, the one deactivated just before it.
            for (int i = activablesGroupList.Count - 1; i >= 0; i--)
            {



                if (activablesGroupList[i].enable)
                {
                    if (activablesGroupList[i].timeSinceLastOnDeactivate > 0)
                    {
                        yield return new WaitForSeconds(activablesGroupList[i].timeSinceLastOnDeactivate);
                    }
                    else if (activablesGroupList[i].timeSinceLastOnDeactivate == -1 && i != activablesGroupList.Count - 1)
                    {
                        var lastBehaviour = activablesGroupList[i + 1].activableBehaviour;
                        if (lastBehaviour != null && activablesGroupList[i + 1].enable)
                        {
                            while (lastBehaviour.Status != ActivationStatus.Deactive)
                            {
                                yield return null;
                            }
                        }
                    }

                    if (activablesGroupList[i].activableBehaviour != null)
                    {
                        activablesGroupList[i].activableBehaviour.Deactivate(activablesGroupList[i].suddenly);
                    }
                }
            }


            // Completion is checked against the entries of animatedActivablesGroupList, even when
            // the deactivation list was walked.
            while (!ActivableObjectsInGroupAreInSpecificStatus(ActivationStatus.Deactive))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns true when every enabled entry with a target has the given status; disabled
        /// entries and those without a target are ignored, an empty list gives true, and the scan
        /// stops at the first mismatch.
        /// </summary>
        protected bool ActivableObjectsInGroupAreInSpecificStatus(ActivationStatus activationStatus)
        {
            var result = true;

            foreach (AnimatedActivableGroupListData animatedActivableGroupListData in animatedActivablesGroupList)
            {
                if (animatedActivableGroupListData.enable && animatedActivableGroupListData.activableBehaviour != null)
                {
                    if (animatedActivableGroupListData.activableBehaviour.Status != activationStatus)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }
    }

    [Serializable]
    public class AnimatedActivablesGroupList : ReorderableArray<AnimatedActivableGroupListData>
    {
    }

    [Serializable]
    public class AnimatedActivableGroupListData
    {
        public bool enable = true;
        public ActivableBehaviour activableBehaviour;
        /// <summary>
        /// Seconds to wait before this entry is activated; -1 means wait for the previous entry to
        /// become Active.
        /// </summary>
        public float timeSinceLast;
        /// <summary>
        /// The same rule for deactivation, where -1 waits for the following entry to become
        /// Deactive.
        /// </summary>
        public float timeSinceLastOnDeactivate;
        /// <summary>
        /// Passed as the suddenly argument to Activate and Deactivate.
        /// </summary>
        public bool suddenly;
    }
}
