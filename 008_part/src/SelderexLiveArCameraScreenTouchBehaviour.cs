/*
 * Skips the base class's drag rotation when the build targets SelderexLiveBroadcaster, and
 * otherwise defers to it.
 */
using UnityEngine;
using LorlaRo.Common;

public class SelderexLiveArCameraScreenTouchBehaviour : ArCameraScreenTouchBehaviour
{
    protected override void RotateDragging(Vector2 odl0, Vector2 new0)
    {
        if(SingletonOver<AppSettingManager>.Main.PlatformBuild != PlatformBuild.SelderexLiveBroadcaster)
        base.RotateDragging(odl0, new0);
    }
}
