/*
 * Shared enums and small serializable structs that BriviNix uses to pick node actions, operators,
 * timing and targets; none of them has behavior of its own. Most enums are numbered implicitly
 * from 0 in declaration order. Unity serializes enum fields by their integer value, so inserting
 * or reordering members changes what already stored values mean. RepositionData and
 * SelderexMap2EarnMappingInfo hold plain public fields for serialization, and the second embeds
 * the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriviNix
{
    /// <summary>
    /// Members carry explicit numbers: position and rotation use 0 and 1, and the direction vectors
    /// use 200 to 202, so 2 to 199 are unassigned. Stored values refer to these numbers, not to the
    /// member order.
    /// </summary>
    public enum ArCameraActionType
    {
        GetPosition = 0,
        GetRotation = 1,
        GetForward = 200,
        GetUp = 201,
        GetRight = 202
    }

    public enum AsyncNodeState
    {
        ToBeExecuted,
        InExecution,
        Executed
    }

    public enum ImageRenderMode
    {
        RawImage,
        MaterialOverride,
        APIOnly
    }

    /// <summary>
    /// Ignore is member 0, so a field of this type that was never set holds Ignore.
    /// </summary>
    [Serializable]
    public enum LightPreferenceSetting
    {
        Ignore,
        On,
        Off
    }

    public enum MathFunctionType
    {
        Addition,
        Subtraction,
        Multiplication,
        Division
    }

    public enum SelderexAnimatorActionType
    {
        CrossFadeInt,
        CrossFadeString,
        SetLayerWeight,
        SetLookAtPosition,
        SetTarget,
        SetInteger,
        SetBool,
        SetFloat,
        UnityAction
    }

    public enum SelderexAudioActionType
    {
        PlayClipAtPoint,
        PlayScheduled,
        UnityAction
    }

    public enum SelderexBooleanLogicalOperator
    {
        And,
        Or
    }

    public enum SelderexCharacterControllerActionType
    {
        Move,
        SimpleMove,
        UnityAction
    }

    public enum SelderexConditionOperator
    {
        Equals,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEquals,
        LessThanOrEquals
    }

    /// <summary>
    /// The same tag string is defined in BriviNix.VisualScripting, and both must stay equal for
    /// camera lookups to agree.
    /// </summary>
    public struct SelderexConst
    {
        public const string PLAYER_CAMERA_TAG = "PlayerCam";
    }

    public enum SelderexCoroutineType
    {
        Frames,
        Seconds
    }

    public enum SelderexDestroyType
    {
        DestroyTarget,
        DestroyAllTargetChildren
    }

    public enum SelderexDirection
    {
        Forward,
        Back,
        Up,
        Down,
        Left,
        Right,
        Custom
    }

    public enum SelderexGameObjectType
    {
        This,
        Other
    }

    public enum SelderexLightActionType
    {
        ChangeLightColor,
        UnityAction
    }

    public enum SelderexLineRendererActionType
    {
        SetPosition,
        UnityAction
    }

    public enum SelderexLoopType
    {
        IterationsCount,
        While
    }

    /// <summary>
    /// By default land_map_uuid is null and reposition_data is a default RepositionData whose
    /// hasData is false.
    /// </summary>
    [Serializable]
    public struct SelderexMap2EarnMappingInfo
    {
        public string land_map_uuid;
        public RepositionData reposition_data;
    }

    public enum SelderexMonoBehaviourMethod
    {
        Awake,
        OnDestroy,
        OnDisable,
        OnEnable,
        Start
    }

    /// <summary>
    /// Pairs one SelderexNode reference with a list of node id strings. Because this is a struct,
    /// copying it copies both references but not the list's contents.
    /// </summary>
    [Serializable]
    public struct SelderexNodeLink
    {
        [SelderexNode] public SelderexNode selderexNode;
        public List<string> nodesIds;
    }

    public enum SelderexNodeLinkType
    {
        From,
        To
    }

    public enum SelderexNodeLinkerActionType
    {
        LinkToNode,
        LinkGameObject,
        LinkInstantiatedGameObject
    }

    public enum SelderexRandomDirection
    {
        X,
        Y,
        Z,
        XY,
        YZ,
        XZ,
        XYZ
    }

    /// <summary>
    /// Between is the only member, so every value of this type is 0 unless some other integer is
    /// cast to it.
    /// </summary>
    public enum SelderexRandomType
    {
        Between
    }

    public enum SelderexRandomTypeQuaternion
    {
        Rotation,
        RotationUniform
    }

    public enum SelderexRandomTypeVector2
    {
        Between,
        InsideUnitCircle
    }

    public enum SelderexRandomTypeVector3
    {
        Between,
        InsideUnitSphere,
        OnUnitSphere
    }

    public enum SelderexRigidbodyActionType
    {
        ExplosiveForce,
        Force,
        RelativeForce,
        RelativeTorque,
        Torque,
        MovePosition,
        MoveRotation,
        ResetVelocity,
        UnityAction
    }

    public enum SelderexSpace
    {
        Local,
        World
    }

    public enum SelderexTimeType
    {
        DeltaTime,
        Time
    }

    public enum SelderexTouchListenerType
    {
        Click,
        Press,
        LongPress
    }

    public enum SelderexUpdateType
    {
        Update,
        Late,
        Fixed
    }

    public enum SelderexVideoPlayerActionType
    {
        EnableAudioTrack,
        SetDirectAudioMute,
        SetDirectAudioVolume,
        SetTargetAudioSource,
        UnityAction
    }

    /// <summary>
    /// By default hasData is false and position, rotation and scale are all zero. The all-zero
    /// rotation is not the identity quaternion, so hasData is what tells a filled-in value apart
    /// from an empty one.
    /// </summary>
    [Serializable]
    public struct RepositionData
    {
        public bool hasData;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }

    public enum StringFunctionType
    {
        ToString,
        Addition
    }

    public enum TriggerState
    {
        Enter,
        Stay,
        Exit
    }

    /// <summary>
    /// GetDistance is the only member.
    /// </summary>
    public enum Vector3FunctionType
    {
        GetDistance
    }
}
