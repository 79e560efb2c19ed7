/*
 * A Button whose click is held back until registered ButtonEavesdropper components allow it. A
 * pointer click, or the parameterless OnPointerClick, drops destroyed eavesdroppers and stops any
 * pending wait. It then either clicks at once or starts a coroutine that asks the eavesdroppers in
 * groups, by priority from highest down, and polls their statuses each frame. The click goes
 * through only when every group stops blocking without a cancel; a cancel raises
 * ButtonInterceptableCancelled instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorlaRo.Common;

public class ButtonInterceptable : Button, IPointerClickHandler, ISubmitHandler
{
    private Coroutine waitEavesdroppersCoroutine;

    [Header("ButtonInterceptable")]
    [SerializeField] protected List<ButtonEavesdropper> buttonEavesdroppers = new List<ButtonEavesdropper>();

    /// <summary>
    /// Checked only by the pointer overload; the parameterless OnPointerClick ignores it.
    /// </summary>
    public bool isInteractable = true;

    public event Action ButtonInterceptableClicked = () => { };
    public event Action ButtonInterceptableCancelled = () => { };

    protected override void OnDisable()
    {
        base.OnDisable();
        if (waitEavesdroppersCoroutine != null)
        {
            StopCoroutine(waitEavesdroppersCoroutine);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isInteractable == false)
        {
            return;
        }

        // Raised on every accepted pointer click, before the eavesdroppers decide.
        ButtonInterceptableClicked();
        Lists.ClearNull(ref buttonEavesdroppers);
        // A new click restarts the wait, so an earlier click still pending is dropped.
        if (waitEavesdroppersCoroutine != null)
        {
            StopCoroutine(waitEavesdroppersCoroutine);
        }
        if (buttonEavesdroppers.Count == 0)
        {
            InternalClick(eventData);
        }
        else
        {
            waitEavesdroppersCoroutine = StartCoroutine(EavesdroppersCoroutine(eventData));
        }
    }

    /// <summary>
    /// Click started from code: the same flow with no event data, so it ends in onClick instead of
    /// the base pointer handler, and it does not raise ButtonInterceptableClicked.
    /// </summary>
    public void OnPointerClick()
    {
        Lists.ClearNull(ref buttonEavesdroppers);
        if (waitEavesdroppersCoroutine != null)
        {
            StopCoroutine(waitEavesdroppersCoroutine);
        }
        if (buttonEavesdroppers.Count == 0)
        {
            InternalClick(null);
        }
        else
        {
            waitEavesdroppersCoroutine = StartCoroutine(EavesdroppersCoroutine(null));
        }
    }

    protected void InternalClick(PointerEventData eventData)
    {
        if (eventData == null)
        {
            onClick?.Invoke();
        }
        else
        {
            base.OnPointerClick(eventData);
        }
    }

    protected IEnumerator EavesdroppersCoroutine(PointerEventData eventData)
    {
        if (buttonEavesdroppers == null || buttonEavesdroppers.Count == 0)
        {
            InternalClick(eventData);
            yield break;
        }

        // Works on a copy, so registrations that change during the wait do not alter this click's
        // rounds.
        List<ButtonEavesdropper> eavesdroppersCopy = new List<ButtonEavesdropper>(buttonEavesdroppers);
        int maxPriority = int.MinValue;
        foreach (ButtonEavesdropper eavesdropper in eavesdroppersCopy)
        {
            if (eavesdropper.priority > maxPriority)
            {
                maxPriority = eavesdropper.priority;
            }
        }

        bool cancelled = false;
        while (eavesdroppersCopy.Count > 0)
        {
            // Takes every eavesdropper at the current priority and lowers the level by one; empty
            // levels are skipped. For example, priorities 5 and 3 give a round at 5, an empty step
            // at 4, then a round at 3.
            List<ButtonEavesdropper> currentEavedroppers = eavesdroppersCopy.FindAll(e => e.priority == maxPriority);
            eavesdroppersCopy.RemoveAll(e => e.priority == maxPriority);
            maxPriority--;
            if (currentEavedroppers == null || currentEavedroppers.Count == 0)
            {
                continue;
            }
            foreach (ButtonEavesdropper eavesdropper in currentEavedroppers)
            {
                eavesdropper.ButtonClicked(this);
            }
            cancelled = false;

            bool oneBlocking = true;
            // The first check runs at once and later ones run one frame apart, with a yield even
            // after the group frees. An eavesdropper left Blocking keeps the click waiting until
            // the object is disabled or clicked again.
            while (oneBlocking == true && cancelled == false)
            {
                oneBlocking = false;
                for (int i = 0; i < currentEavedroppers.Count; i++)
                {
                    if (currentEavedroppers[i].EavesdropperStatus == ButtonEavesdropperStatus.Blocking)
                    {
                        oneBlocking = true;
                    }
                    else if (currentEavedroppers[i].EavesdropperStatus == ButtonEavesdropperStatus.Canceling)
                    {
                        cancelled = true;
                        break;
                    }
                }

                yield return null;
            }
            if (cancelled == true)
            {
                // A single Canceling status ends the whole click, and lower-priority groups are
                // never asked.
                ButtonInterceptableCancelled();
                yield break;
            }
        }
        InternalClick(eventData);
    }

    public void RegisterButtonEavesdropper(ButtonEavesdropper buttonEavesdropper)
    {
        // Duplicates are ignored, so an eavesdropper is asked at most once per click.
        if (buttonEavesdroppers.Contains(buttonEavesdropper) == false)
        {
            buttonEavesdroppers.Add(buttonEavesdropper);
        }
    }

    public void UnregisterButtonEavesdropper(ButtonEavesdropper buttonEavesdropper)
    {
        if (buttonEavesdroppers.Contains(buttonEavesdropper) == true)
        {
            buttonEavesdroppers.Remove(buttonEavesdropper);
        }
    }
}
