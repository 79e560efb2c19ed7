using System.Linq;
using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;

/// <summary>
/// This should be the main entry to control player (movement and rotation) from keyboard/mouse/joystick user input,
/// and Ar external target pos and rot, or from other custom external input system.
/// </summary>
public interface IControllerTargetProvider
{
    OverLiveControllerMode ControllerMode { get; }

    /// <summary>
    /// Flag for hard-following the target; its effect lies with whatever reads it.
    /// </summary>
    bool HardFollowTargetMode { get; }

    Vector3 TargetPos { get; }

    Quaternion TargetRot { get; }

    /// <summary>
    /// Raised with the target position and rotation when input and target change.
    /// </summary>
    event System.Action<Vector3, Quaternion> InputAndTargetUpdated;
}

/// <summary>
/// Create that enum as a shared control mode.
/// </summary>
public enum OverLiveControllerMode
{
    /// <summary>
    /// None is the default value, so an unset mode reads as None.
    /// </summary>
    None,

    ControllerFollowDirectlyInputs_Debug,

    ControllerFollowInputToMove_AndATargetToRotate,

    ControllerFollowATargetToMoveAndRotate,

    ControllerFollowDirectlyInputs_ButDontUpdateCameraPose
}
