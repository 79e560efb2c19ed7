/*
 * Turns a button click into one SwapView navigation call, chosen by type. Because the calls go
 * through a SwapView reference, Next and Back use the base methods, which stop at the ends rather
 * than wrap.
 */
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.RectTransform;
using LorlaRo.Common;

public class SwapViewButton : ButtonListener
{
    public SwapView swapView;

    public enum SwapViewButtonType { Back, Next, Closest, Specific }
    public SwapViewButtonType type;

    public bool suddenly;

    public int specificChildTarget;

    void OnValidate()
    {
        // In the editor, a missing swapView is looked up on a sibling through the GameObjects
        // helper.
        if (swapView == null)
        {
            swapView = GameObjects.GetComponentInBrother<SwapView>(gameObject);
        }
    }

    protected override void OnClickButton()
    {
        if (type == SwapViewButtonType.Back)
        {
            swapView.MoveBack(suddenly);
        }
        else if (type == SwapViewButtonType.Next)
        {
            swapView.MoveNext(suddenly);
        }
        else if (type == SwapViewButtonType.Specific)
        {
            // specificChildTarget is passed as is; Move logs an error when it is at or above the
            // child count.
            swapView.MoveToChild(specificChildTarget, suddenly);
        }
        else if (type == SwapViewButtonType.Closest)
        {
            swapView.MoveToClosestChild(suddenly);
        }
    }
}
