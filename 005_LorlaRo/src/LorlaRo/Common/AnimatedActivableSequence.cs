/*
 * Runs two scripted lists of steps over child activables: one list when the sequence activates and
 * one when it deactivates. Each step can call Activate, call Deactivate or make no call on its
 * target. A step may first wait a number of seconds, or wait for the previous step's target to
 * reach a status. Both coroutines walk their list from first to last and return once the last step
 * has been issued, without waiting for the targets to finish. OnValidate can rebuild both lists
 * from the children; the public add, remove and clear methods edit only the activation list.
 */
using UnityEngine;
using System.Collections;
using System;
using Malee;
namespace LorlaRo.Common
{

    public class AnimatedActivableSequence : ActivableGroup
    {
        /// <summary>
        /// Inspector toggle used as a button: setting it makes OnValidate rebuild both lists and
        /// activableObjects, then clears itself.
        /// </summary>
        [Header("AnimatedActivableSequence")]
        [SerializeField]
        protected bool updateLists;

        [SerializeField]
        [Reorderable(singleLine = true)]
        protected AnimatedActivablesSequenceList animatedActivablesActivationSequenceList;

        [SerializeField]
        [Reorderable(singleLine = true)]
        protected AnimatedActivablesSequenceList animatedActivablesDeactivationSequenceList;

        protected void OnValidate()
        {
            base.OnValidate();

            if (updateLists)
            {
                // The rebuild gives each list its own entry for every child: the activation list
                // activates it and the deactivation list deactivates it.
                animatedActivablesActivationSequenceList.Clear();
                animatedActivablesDeactivationSequenceList.Clear();
                activableObjects.Clear();

                // Children are found including inactive ones, and this sequence is left out of its
                // own lists.
                foreach (ActivableBehaviour activableBehaviour in GetComponentsInChildren<ActivableBehaviour>(true))
                {
                    if (activableBehaviour != this)
                    {
                        AnimatedActivableSequenceListData animatedActivableSequenceListData = new AnimatedActivableSequenceListData();
                        animatedActivableSequenceListData.enable = true;
                        animatedActivableSequenceListData.activableBehaviour = activableBehaviour;
                        animatedActivableSequenceListData.callActivationType = CallActivationType.Activate;

                        animatedActivablesActivationSequenceList.Add(animatedActivableSequenceListData);
                        animatedActivablesDeactivationSequenceList.Add(new AnimatedActivableSequenceListData { enable = true, activableBehaviour = activableBehaviour, callActivationType = CallActivationType.Deactivate });
                        activableObjects.Add(activableBehaviour);
                    }
                }
                updateLists = false;
            }
        }

        /// <summary>
        /// Steps are taken in list order; a disabled step is skipped entirely, including its wait.
        /// </summary>
        protected override IEnumerator Activation()
        {
            for (int i = 0; i < animatedActivablesActivationSequenceList.Count; i++)
            {

                if (animatedActivablesActivationSequenceList[i].enable)
                {

                    // Wait codes: a positive timeSinceLast waits that many seconds, -1 and -2 wait
                    // on the previous step's target, and 0 or any other value does not wait.
                    if (animatedActivablesActivationSequenceList[i].timeSinceLast > 0)
                    {
                        yield return new WaitForSeconds(animatedActivablesActivationSequenceList[i].timeSinceLast);
                    }
                    else if (animatedActivablesActivationSequenceList[i].timeSinceLast == -1)
                    {
                        // -1 waits for the previous target to reach the status its own step aims
                        // for: Active after Activate or a no-call step, Deactive after Deactivate.
                        // The first step has no predecessor and does not wait, and the previous
                        // step's enable flag is not checked.
                        if (i != 0)
                        {
                            var lastBehaviour = animatedActivablesActivationSequenceList[i - 1].activableBehaviour;
                            if (lastBehaviour != null)
                            {

                                if (animatedActivablesActivationSequenceList[i - 1].callActivationType == CallActivationType.Activate)
                                {
                                    while (lastBehaviour.Status != ActivationStatus.Active)
                                    {
                                        yield return null;
                                    }
                                }
                                else if (animatedActivablesActivationSequenceList[i - 1].callActivationType == CallActivationType.Deactivate)
                                {
                                    while (lastBehaviour.Status != ActivationStatus.Deactive)
                                    {
                                        yield return null;
                                    }
                                }
                                else if (animatedActivablesActivationSequenceList[i - 1].callActivationType == CallActivationType.None)
                                {
                                    while (lastBehaviour.Status != ActivationStatus.Active)
                                    {
                                        yield return null;
                                    }
                                }


                            }
                        }
                    }
                    else if (animatedActivablesActivationSequenceList[i].timeSinceLast == -2 && i != 0)
                    {
                        // -2 reverses the -1 mapping: after an Activate step it waits for
                        // Deactive, after a Deactivate step for Active, and after a no-call step
                        // for Deactive. Example: if step 1 activates a target, step 2 with -2
                        // waits until that target is Deactive again.
                        var lastBehaviour = animatedActivablesActivationSequenceList[i - 1].activableBehaviour;
                        if (lastBehaviour != null)
                        {

                            if (animatedActivablesActivationSequenceList[i - 1].callActivationType == CallActivationType.Activate)
                            {
                                while (lastBehaviour.Status != ActivationStatus.Deactive)
                                {
                                    yield return null;
                                }
                            }
                            else if (animatedActivablesActivationSequenceList[i - 1].callActivationType == CallActivationType.Deactivate)
                            {
                                while (lastBehaviour.Status != ActivationStatus.Active)
                                {
                                    yield return null;
                                }
                            }
                            else if (animatedActivablesActivationSequenceList[i - 1].callActivationType == CallActivationType.None)
                            {
                                while (lastBehaviour.Status != ActivationStatus.Deactive)
                                {
                                    yield return null;
                                }
                            }
                        }
                    }


                    // A missing target or a step of type None makes no call; calls use the default
                    // value of suddenly.
                    if (animatedActivablesActivationSequenceList[i].activableBehaviour != null)
                    {
                        if (animatedActivablesActivationSequenceList[i].callActivationType == CallActivationType.Activate)
                        {
                            animatedActivablesActivationSequenceList[i].activableBehaviour.Activate();
                        }
                        else if (animatedActivablesActivationSequenceList[i].callActivationType == CallActivationType.Deactivate)
                        {
                            animatedActivablesActivationSequenceList[i].activableBehaviour.Deactivate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as Activation, applied to the deactivation list and also walked forwards;
        /// each step's call depends only on its callActivationType, so this list can activate
        /// targets too.
        /// </summary>
        protected override IEnumerator Deactivation()
        {
            for (int i = 0; i < animatedActivablesDeactivationSequenceList.Count; i++)
            {
                if (animatedActivablesDeactivationSequenceList[i].enable)
                {

                    if (animatedActivablesDeactivationSequenceList[i].timeSinceLast > 0)
                    {
                        yield return new WaitForSeconds(animatedActivablesDeactivationSequenceList[i].timeSinceLast);
                    }
                    else if (animatedActivablesDeactivationSequenceList[i].timeSinceLast == -1)
                    {

                        // Here too the first step cannot wait on a predecessor.
                        if (i != 0)
                        {

                            var lastBehaviour = animatedActivablesDeactivationSequenceList[i - 1].activableBehaviour;
                            if (lastBehaviour != null)
                            {
                                if (animatedActivablesDeactivationSequenceList[i - 1].callActivationType == CallActivationType.Activate)
                                {
                                    while (lastBehaviour.Status != ActivationStatus.Active)
                                    {
                                        yield return null;
                                    }
                                }
                                else if (animatedActivablesDeactivationSequenceList[i - 1].callActivationType == CallActivationType.Deactivate)
                                {
                                    while (lastBehaviour.Status != ActivationStatus.Deactive)
                                    {
                                        yield return null;
                                    }
                                }
                                else if (animatedActivablesDeactivationSequenceList[i - 1].callActivationType == CallActivationType.None)
                                {
                                    while (lastBehaviour.Status != ActivationStatus.Active)
                                    {
                                        yield return null;
                                    }
                                }
                            }
                        }
                    }
                    else if (animatedActivablesDeactivationSequenceList[i].timeSinceLast == -2 && i != 0)
                    {

                        var lastBehaviour = animatedActivablesDeactivationSequenceList[i - 1].activableBehaviour;
                        if (lastBehaviour != null)
                        {
                            if (animatedActivablesDeactivationSequenceList[i - 1].callActivationType == CallActivationType.Activate)
                            {
                                while (lastBehaviour.Status != ActivationStatus.Deactive)
                                {
                                    yield return null;
                                }
                            }
                            else if (animatedActivablesDeactivationSequenceList[i - 1].callActivationType == CallActivationType.Deactivate)
                            {
                                while (lastBehaviour.Status != ActivationStatus.Active)
                                {
                                    yield return null;
                                }
                            }
                            else if (animatedActivablesDeactivationSequenceList[i - 1].callActivationType == CallActivationType.None)
                            {
                                while (lastBehaviour.Status != ActivationStatus.Deactive)
                                {
                                    yield return null;
                                }
                            }
                        }
                    }


                    if (animatedActivablesDeactivationSequenceList[i].activableBehaviour != null)
                    {
                        if (animatedActivablesDeactivationSequenceList[i].callActivationType == CallActivationType.Activate)
                        {
                            animatedActivablesDeactivationSequenceList[i].activableBehaviour.Activate();
                        }
                        else if (animatedActivablesDeactivationSequenceList[i].callActivationType == CallActivationType.Deactivate)
                        {
                            animatedActivablesDeactivationSequenceList[i].activableBehaviour.Deactivate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An index of -1 appends; any other index is passed to Insert on the activation list.
        /// </summary>
        public void AddAnimatedActivableSequenceListData(AnimatedActivableSequenceListData animatedActivableSequenceListData, int index = -1)
        {
            if (index != -1)
            {
                animatedActivablesActivationSequenceList.Insert(index, animatedActivableSequenceListData);
            }
            else
            {
                animatedActivablesActivationSequenceList.Add(animatedActivableSequenceListData);
            }
        }

        /// <summary>
        /// Removes the given step object from the activation list; the deactivation list is not
        /// changed.
        /// </summary>
        public void RemoveAnimatedActivableSequenceListData(AnimatedActivableSequenceListData animatedActivableSequenceListData)
        {
            animatedActivablesActivationSequenceList.Remove(animatedActivableSequenceListData);
        }

        /// <summary>
        /// Empties only the activation list; the deactivation list and activableObjects keep their
        /// entries.
        /// </summary>
        public void ClearAnimatedActivableSequenceListData()
        {
            animatedActivablesActivationSequenceList.Clear();
        }
    }

    [Serializable]
    public class AnimatedActivablesSequenceList : ReorderableArray<AnimatedActivableSequenceListData>
    {
    }

    [Serializable]
    public class AnimatedActivableSequenceListData
    {
        /// <summary>
        /// Steps built outside the rebuild start disabled, since enable has no initializer here,
        /// unlike the group entry type.
        /// </summary>
        public bool enable;
        /// <summary>
        /// Activate and Deactivate choose the call made; None makes no call but still decides which
        /// status a following -1 or -2 step waits for.
        /// </summary>
        public CallActivationType callActivationType;
        public ActivableBehaviour activableBehaviour;
        /// <summary>
        /// Seconds, or a wait code, as read in Activation and Deactivation.
        /// </summary>
        public float timeSinceLast;
    }
}
