/*
 * Same timed, wrapping carousel as SwapViewAutomatic, built on SwapViewTouchable. The timer does
 * not advance while DragStatus is Dragging. Every SwapStatus assignment resets the timer, so the
 * countdown restarts both when a move begins and when it finishes, including moves made by hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SwapViewAutomatic_Touchable : SwapViewTouchable
{
    [Header("Automatic")]
    public float time;
    /// <summary>
    /// Interval in seconds between automatic advances; it defaults to 5.
    /// </summary>
    public float secondsToNext = 5;
    public bool startOnTop = true;

    protected IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        yield return new WaitForSeconds(.5f);
        StartCoroutine(StartAutoSwap());
    }

    protected IEnumerator StartAutoSwap(bool suddenly = false)
    {
        while (true)
        {
            time = 0;
            while (time < secondsToNext)
            {
                // Frames spent dragging do not count toward the interval.
                if (DragStatus != SwapDragStatus.Dragging)
                {
                    time = time + Time.deltaTime;
                }
                yield return null;
            }

            MoveNext(suddenly);
        }
    }

    public void MoveNext(bool suddenly = false)
    {
        int targetchild = ActualChild + 1;

        if (targetchild < childrenToSwap.Count)
        {
            MoveToChild(targetchild, suddenly);
        }
        else
        {
            if (startOnTop)
            {
                // Wraps to index 0 past the last child; for example, 4 children with ActualChild 3
                // gives 4 minus 4, which is 0.
                targetchild = targetchild - childrenToSwap.Count;
                MoveToChild(targetchild, suddenly);
                return;
            }
            MoveToChild(ActualChild, suddenly);
        }

    }

    public void MoveToChild(int childNum, bool suddenly = false)
    {
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        Move(childNum, suddenly);
    }

    protected override void OnSwapStatusChange()
    {
        base.OnSwapStatusChange();
        // Restarts the countdown on every status set, whether or not the value changed.
        time = 0;
    }
}
