/*
 * Two-state enum recording whether a swap drag is in progress.
 */
using UnityEngine;

public enum SwapDragStatus
{
    NotDragging,
    Dragging,
}
