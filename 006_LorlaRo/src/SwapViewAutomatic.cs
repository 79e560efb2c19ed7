/*
 * Adds a timed carousel to SwapView: after the base start reset and a further half second, it
 * advances once every secondsToNext seconds, counted by summing frame deltas. Its MoveNext wraps
 * past the last child back to 0 when startOnTop is set. Its MoveNext and MoveToChild hide the base
 * methods rather than override them, so calls made through a SwapView-typed reference reach the
 * non-wrapping base versions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SwapViewAutomatic : SwapView
{
    [Header("Automatic")]
    public float time;

    public float secondsToNext;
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
                time = time + Time.deltaTime;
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
                // Example: with 3 children and ActualChild 2, the target is 3, and 3 minus 3 gives
                // 0.
                targetchild = targetchild - childrenToSwap.Count;
                MoveToChild(targetchild, suddenly);
                return;
            }
            MoveToChild(ActualChild, suddenly);
        }

    }

    public void MoveToChild(int childNum, bool suddenly = false)
    {
        // Only the move coroutine is stopped here; a pending start reset is left running, unlike
        // the base MoveToChild.
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        Move(childNum, suddenly);
    }
}
