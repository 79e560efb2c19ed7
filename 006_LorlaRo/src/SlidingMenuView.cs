/*
 * Adds a CanvasGroup switch to the sliding view: raycasts and interaction toggle together, and
 * manageAlpha also toggles this component and half or full opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidingMenuView : SlidingViewTouchable
{
    [Header("SlidingMenuView")]
    [SerializeField]
    protected CanvasGroup canvasGroup;
    
    public void SetInteractable(bool enabled, bool manageAlpha = true)
    {
        if (canvasGroup != null)
        {
            canvasGroup.blocksRaycasts = enabled;
            canvasGroup.interactable = enabled;
        }

        if (manageAlpha)
        {
            this.enabled = enabled;
            if (!enabled)
                canvasGroup.alpha = 0.5f;
            else
                canvasGroup.alpha = 1;
        }
    }
}
