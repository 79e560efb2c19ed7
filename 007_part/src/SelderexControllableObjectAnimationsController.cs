using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LorlaRo.Common;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SelderexControllableObjectAnimationsController : MonoBehaviour
{
    #region constants
    [Header("Constants")]
    protected const string IDLE_ANIMATION_NAME = "idle 01";
    protected const int LOADOUT_VALUE = 4;
    #endregion

    [SerializeField] protected List<AnimationClip> lastAnimationsList = new List<AnimationClip>();

    #region references
    [Header("References")] protected SelderexControllableObject controllableObjectReference;
    protected Animation controllableObjectAnimation;
    #endregion

    protected List<int> currentLoadout = new();



    [Header("Internal")] protected Coroutine animationEndsChecker;

    [Header("Settings")]
    [SerializeField] protected bool loopAnimation;


    protected void Start()
    {
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned +=
            SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
    }
    protected void OnDestroy()
    {
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned -=
            SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
        StopAnimationChecker();
    }
    protected virtual void SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned(
        SelderexControllableObject newReference)
    {
        UpdateControllableObjectReference(newReference);
    }
    protected void UpdateControllableObjectReference(SelderexControllableObject controllableObjectReference)
    {
        // Clean up old object events/references
        if (this.controllableObjectReference != null)
        {
            this.controllableObjectReference.OnObjectAnimationIsPlayed -= StopAnimationChecker;
            this.controllableObjectReference = null;
            
        }

        if (controllableObjectReference != null)
        {
            this.controllableObjectReference = controllableObjectReference;
            if (this.controllableObjectReference.TryGetComponent(out controllableObjectReference))
            {
                controllableObjectReference.OnObjectAnimationIsPlayed += StopAnimationChecker;
            }
        }

        if (this.controllableObjectReference != null && GameObjects.TryGetComponentInChildren(this.controllableObjectReference.gameObject, out controllableObjectAnimation))
        {
            // Looking for new animations
            lastAnimationsList.Clear();
            foreach (AnimationState animationState in controllableObjectAnimation)
            {
                if (animationState.clip != controllableObjectReference.DefaultClip
                    && animationState.clip != controllableObjectReference.WalkAnimation)
                    lastAnimationsList.Add(animationState.clip);
            }

            if (lastAnimationsList.Count > LOADOUT_VALUE)
            {
                for (int i = 0; i < LOADOUT_VALUE; i++)
                {
                    var animationClip = lastAnimationsList[i];
                    if (SelderexControllableObject.IsAWalkAnimation(animationClip.name) || SelderexControllableObject.IsAnIdleAnimation(animationClip.name))
                    {
                        lastAnimationsList.RemoveAt(i);
                        lastAnimationsList.Add(animationClip);
                    }
                }
            }
        }
        else lastAnimationsList.Clear();
    }

    protected void SetAnimationFromList(int animationIndex, int elementLoadout)
    {
        if (elementLoadout < currentLoadout.Count)
            currentLoadout[elementLoadout] = animationIndex;
    }

    protected void PlayObjectAnimation(int loadoutIndex)
    {

        var animationIndex = currentLoadout[loadoutIndex];

        if (controllableObjectAnimation == null || animationIndex >= lastAnimationsList.Count) return;

        var animationToPlayName = lastAnimationsList[animationIndex];

        if (controllableObjectAnimation.IsPlaying(animationToPlayName.name)) return;

        controllableObjectAnimation.wrapMode = loopAnimation ? WrapMode.Loop : WrapMode.Once;
        controllableObjectAnimation.Play(animationToPlayName.name);

        StopAnimationChecker();
        animationEndsChecker = StartCoroutine(CheckForAnimationEnds(animationToPlayName.length));

        ObjectAnimationPlayed(animationToPlayName, animationIndex);
    }
    protected virtual void ObjectAnimationPlayed(AnimationClip animationToPlay, int animationIndex)
    {
        
    }
    protected void StopAnimationChecker()
    {
        if (animationEndsChecker != null)
        {
            StopCoroutine(animationEndsChecker);
            controllableObjectAnimation.wrapMode = WrapMode.Loop;
        }
    }
    protected IEnumerator CheckForAnimationEnds(float animationLenght)
    {
        yield return new WaitForSeconds(animationLenght);
        if (controllableObjectAnimation == null) yield break;
        controllableObjectAnimation.wrapMode = WrapMode.Loop;
        controllableObjectAnimation.Play();
    }
}
