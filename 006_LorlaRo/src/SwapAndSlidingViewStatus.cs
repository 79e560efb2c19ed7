/*
 * State enums for a swap operation and a draggable sliding view.
 */
using UnityEngine;

public enum SwapStatus 
{ 
    Stoped,
    Swapping,
}

public enum SlidingViewStatus
{
    Deactive,
    Active,
    Activating,
    Deactivating,
    Dragging,
}
