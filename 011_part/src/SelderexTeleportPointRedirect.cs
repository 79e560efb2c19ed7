/*
 * Forwards a press on this collider to a SelderexTeleportPoint: the assigned one, else one found
 * in the parents, else one in the children, including inactive ones.
 */
using LorlaRo.Common;
using UnityEngine;

public class SelderexTeleportPointRedirect : TouchListener
{
    public SelderexTeleportPoint selderexTeleportPoint;

    protected override void DoubleClick(RaycastHit raycastHit)
    {
    }

    protected override void LongPress(RaycastHit raycastHit)
    {
    }

    protected override void OneClick(RaycastHit raycastHit)
    {
    }

    protected override void Press(RaycastHit raycastHit)
    {
        // A point that is found is kept in the field, so later presses skip the search.
        if (selderexTeleportPoint == null)
        {
            selderexTeleportPoint = GetComponentInParent<SelderexTeleportPoint>();
        }
        if (selderexTeleportPoint == null)
        {
            selderexTeleportPoint = GetComponentInChildren<SelderexTeleportPoint>(true);
        }

        if (selderexTeleportPoint != null)
        {
            selderexTeleportPoint.PressFromOut(raycastHit);
        }
    }
}
