/*
 * Turns a touch press into a teleport to the hit point through the assigned teleporter; long
 * presses, single clicks and double clicks do nothing.
 */
using UnityEngine;
using LorlaRo.Common;

public class TouchEnvironmentTeleportAsker : TouchListener
{
    public EnvSpawnPointAndSelderexTeleporter selderexLiveTeleport;

    protected override void Press(RaycastHit raycastHit)
    {
        selderexLiveTeleport.TryTeleportToPoint(raycastHit.point);
    }

    protected override void LongPress(RaycastHit raycastHit)
    {
    }

    protected override void OneClick(RaycastHit raycastHit)
    {
    }

    protected override void DoubleClick(RaycastHit raycastHit)
    {
    }

}
