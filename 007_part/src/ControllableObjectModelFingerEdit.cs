/*
 * Blocks the inherited one- and two-finger gesture handling whenever the joystick reports a
 * nonzero move vector, so a touch that drives the joystick does not also act on the model; with no
 * joystick input assigned, gestures always reach the base handlers.
 */
using UnityEngine;

public class ControllableObjectModelFingerEdit : ModelFingerEdit
{
    [Header("NFT References")]
    public StarterAssetsInputs JoystickInput;

    private bool isRadiantMenuUsed;

    protected override void Start()
    {
        base.Start();
    }

    protected void OnDestroy()
    {
    }

    private void NFTControllerManager_OnJoystickInstantiated(UIJoystickControllerInput joystick)
    {
    }

    protected override void OnOneTouchStay(Vector2 old0, Vector2 new0)
    {
        if (IsJoystickBeingUsed())
            return;

        base.OnOneTouchStay(old0, new0);
    }

    protected override void OnTwoTouchesStay(Vector2 old0, Vector2 old1, Vector2 new0, Vector2 new1)
    {
        if (IsJoystickBeingUsed())
            return;

        base.OnTwoTouchesStay(old0, old1, new0, new1);
    }

    private bool IsJoystickBeingUsed()
    {
        // A missing input counts as an idle joystick, so gestures pass through.
        if (JoystickInput == null || JoystickInput.Equals(null))
            return false;
        return JoystickInput.move != Vector2.zero;
    }
}
