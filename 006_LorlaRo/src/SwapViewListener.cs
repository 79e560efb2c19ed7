/*
 * Base class for components that react to a SwapView's status and current-child events. In the
 * editor it finds the view on itself, then its children, a sibling, and finally its parents,
 * stopping at the first match. It subscribes in Awake and unsubscribes in OnDestroy, so swapView
 * must already be set before Awake runs.
 */
using LorlaRo.Common;
using UnityEngine;

public abstract class SwapViewListener : MonoBehaviour
{
    public SwapView swapView;

    protected void OnValidate()
    {
        if (swapView == null)
        {
            swapView = GetComponent<SwapView>();
        }

        if (swapView == null)
        {
            swapView = GetComponentInChildren<SwapView>();
        }

        if (swapView == null)
        {
            swapView = GameObjects.GetComponentInBrother<SwapView>(gameObject);
        }

        if (swapView == null)
        {
            swapView = GameObjects.GetComponentRecursivelyInParent<SwapView>(gameObject);
        }
    }

    protected void Awake()
    {
        swapView.SwapStatusChanged += OnSwapStatusChanged;
        swapView.ActualChildChange += OnActualChildChange;
    }

    protected void OnDestroy()
    {
        swapView.ActualChildChange -= OnActualChildChange;
        swapView.SwapStatusChanged -= OnSwapStatusChanged;
    }

    /// <summary>
    /// Called with the new index on every ActualChild assignment.
    /// </summary>
    protected abstract void OnActualChildChange(int actualChild);

    protected abstract void OnSwapStatusChanged(SwapStatus swapStatus, bool isValueChanged);
}
