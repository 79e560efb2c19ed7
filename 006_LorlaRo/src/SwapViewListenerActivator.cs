/*
 * Activates or deactivates a CanvasView depending on the SwapView's current child: either only for
 * the last child, or for the indices listed in consideredChild. Start applies the current state
 * once, unless a change event has already done so.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwapViewListenerActivator : SwapViewListener
{
    public CanvasView canvasView;
    public List<int> consideredChild;
    public bool onlyLast;
    public bool activateSuddenly;
    public bool deactivateSuddenly;

    /// <summary>
    /// Set by the first OnActualChildChange, so Start does not apply the same state a second time.
    /// </summary>
    private bool updatedOnce;

    private void OnValidate()
    {
        // This private OnValidate hides the base one, so calling the base keeps the SwapView
        // lookup.
        base.OnValidate();

        if (canvasView == null)
        {
            canvasView = GetComponent<CanvasView>();
        }
    }

    private void Start()
    {
        if (!updatedOnce)
        {
            OnActualChildChange(swapView.ActualChild);
        }
    }

    protected override void OnActualChildChange(int actualChild)
    {
        if (onlyLast)
        {
            // Example: with ChildCount 4, only index 3 activates; any other index deactivates.
            if (actualChild == swapView.ChildCount - 1)
            {
                canvasView.Activate(activateSuddenly);
            }
            else
            {
                canvasView.Deactivate(deactivateSuddenly);
            }
        }
        else
        {
            if (consideredChild.Contains(actualChild))
            {
                canvasView.Activate(activateSuddenly);
            }
            else
            {
                canvasView.Deactivate(deactivateSuddenly);
            }
        }
        updatedOnce = true;
    }

    protected override void OnSwapStatusChanged(SwapStatus swapStatus, bool isValueChanged)
    {
    }
}
