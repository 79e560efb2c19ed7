/*
 * A navigation dot for a SwapView. Clicking it moves the view to the child whose index equals this
 * dot's sibling index. Select and Unselect swap which of the two images is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using LorlaRo.Common;
using TMPro;

public class SwapViewPoint : ButtonListener
{
    public SwapViewPointsView swapViewPointsView;
    public Image thisImage;
    public Image image;

    protected void OnValidate()
    {
        if (swapViewPointsView == null)
        {
            swapViewPointsView = GetComponentInParent<SwapViewPointsView>();
        }

        if (thisImage == null)
        {
            thisImage = GetComponent<Image>();
        }

        if (image == null)
        {
            // Takes the Image from the first child transform, so the dot prefab needs at least one
            // child.
            image = transform.GetChild(0).GetComponent<Image>();
        }
    }
    private void Awake()
    {
        if (swapViewPointsView == null)
        {
            swapViewPointsView = GetComponentInParent<SwapViewPointsView>();
        }
    }
    protected override void OnClickButton()
    {
        // The sibling index is used as the child index, so dots must sit under their parent in the
        // same order as childrenToSwap, with nothing before them.
        swapViewPointsView.swapView.MoveToChild(transform.GetSiblingIndex());
    }

    /// <summary>
    /// Shows this object's own Image and hides the child Image; Unselect does the reverse.
    /// </summary>
    public void Select()
    {
        thisImage.enabled = true;
        image.enabled = false;
    }

    public void Unselect()
    {
        thisImage.enabled = false;
        image.enabled = true;
    }
}
