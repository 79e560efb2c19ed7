/*
 * Keeps a row of SwapViewPoint dots in step with a SwapView's current child. InitPoints replaces
 * the dots with a fresh set instantiated from the prefab under this transform and selects the
 * first one. Each later current-child change selects the dot at that index and unselects the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorlaRo.Common;
using TMPro;

public class SwapViewPointsView : SwapViewListener
{
    [Header("SwapViewPointsView")]
    public List<SwapViewPoint> swapViewPoints = new List<SwapViewPoint>();

    public SwapViewPoint pointPrefab;
    private void Awake()
    {
        // This private Awake hides the base one; calling base.Awake keeps the event subscriptions.
        base.Awake();
    }

    public void InitPoints(int amount)
    {
        if (swapViewPoints != null && swapViewPoints.Count > 0)
        {
            foreach (SwapViewPoint point in swapViewPoints)
            {
                // Destroys every previous dot before a new list is built.
                Destroy(point.gameObject);
            }
        }
        swapViewPoints = new List<SwapViewPoint>();

        for (int i = 0; i < amount; i++)
        {
            SwapViewPoint instance = Instantiate(pointPrefab, transform);
            swapViewPoints.Add(instance);
        }

        // Always marks dot 0 as selected, whatever the view's current child is.
        OnActualChildChange(0);
    }

    protected override void OnActualChildChange(int actualChild)
    {
        int num = 0;

        // An index outside the list leaves every dot unselected.
        foreach (SwapViewPoint swapViewPoint in swapViewPoints)
        {
            if (actualChild == num)
            {
                swapViewPoints[num].Select();
            }
            else
            {
                swapViewPoints[num].Unselect();
            }
            num = num + 1;
        }
    }

    protected override void OnSwapStatusChanged(SwapStatus swapStatus, bool isValueChanged)
    {
    }
}
