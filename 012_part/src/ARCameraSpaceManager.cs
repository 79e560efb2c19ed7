/*
 * Moves and turns a container transform under the AR camera so the AR view lands at a chosen spot
 * and heading, and announces each change through static events. Init runs from Awake, takes the
 * SimpleMovableBehaviour on that transform and listens to its activation status, raising
 * ArCameraPositionReached when it becomes Active. The position-only, rotation-only and additive
 * helpers all pass through SetArCameraPlanePosAndRot, which keeps the container level by zeroing
 * pitch and roll.
 */
using LorlaRo.Common;
using UnityEngine;


public abstract class ArCameraSpaceManager : MonoBehaviour
{
    /// <summary>
    /// OnEnable sets this, so it points at the most recently enabled instance; this class never
    /// clears it.
    /// </summary>
    public static ArCameraSpaceManager main;
    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public static event System.Action ArCameraPositionReached = () => { };
    public static event System.Action ArCameraPositionOrRotationUpdated = () => { };

    [Header("Transform")]
    [SerializeField] protected Transform transformToMove = null;
    [Header("Move Behaviour")]
    [SerializeField] protected SimpleMovableBehaviour simpleMovableBehaviour = null;
    [Header("Lerp")]
    [SerializeField] protected float lerpSpeed = 0.2f;
    [SerializeField] protected float slerpSpeed = 0.2f;

    public Transform TransformToMove
    {
        get
        {
            return transformToMove;
        }
    }

    /// <summary>
    /// Reports 0 while no movable behaviour is known.
    /// </summary>
    public float MoveProgress
    {
        get
        {
            if (simpleMovableBehaviour != null)
            {
                return simpleMovableBehaviour.Progress;
            }
            return 0;
        }
    }

    protected virtual void Awake()
    {
        Init();
    }

    private void OnDestroy()
    {
        if (simpleMovableBehaviour != null)
        {
            simpleMovableBehaviour.ActivationStatusChange -= OnActivationStatusChangeCamera;
        }
    }

    protected virtual void OnEnable()
    {
        main = this;
    }

    public virtual void Init()
    {
        // Replaces any serialized reference with the component on transformToMove, so
        // transformToMove must be assigned and carry one.
        simpleMovableBehaviour = transformToMove.GetComponent<SimpleMovableBehaviour>();
        simpleMovableBehaviour.useWorldSpace = true;
        simpleMovableBehaviour.ActivationStatusChange += OnActivationStatusChangeCamera;
    }

    /// <summary>
    /// Moves only; the identity rotation passed along is ignored because onlyPos is true.
    /// </summary>
    public virtual void SetArCameraPlanePos(Vector3 targetPosition, bool suddenly = true)
    {
        SetArCameraPlanePosAndRot(targetPosition, Quaternion.identity, false, true, suddenly);
    }

    /// <summary>
    /// Turns only; the zero position is ignored because onlyRot is true.
    /// </summary>
    public virtual void SetArCameraRot(Quaternion targetRotation, bool suddenly = true)
    {
        SetArCameraPlanePosAndRot(Vector3.zero, targetRotation, true, false, suddenly);
    }

    /// <summary>
    /// Усстановка позиции и поворочного положения, которыми будет обладать контейнер под камерой ArCameraSpace или ArRotationSpace
    /// </summary>
    public virtual void SetArCameraPlanePosAndRot(Vector3 targetPosition, Quaternion targetRotation, bool onlyRot = false, bool onlyPos = false, bool suddenly = true, bool removeCameraRotOffset = false, bool forceHeight = false)
    {
        if (!suddenly)
        {
            Debug.LogError("Should be unused");
            suddenly = true;
        }
        if (!onlyRot)
        {
            // Unless forceHeight is set, the container keeps its current Y and only X and Z
            // change; e.g. target (2, 5, 3) with the container at Y 1 gives (2, 1, 3).
            Vector3 targetPositionWithFixedHeight;
            if (forceHeight)
            {
                targetPositionWithFixedHeight = targetPosition;
            }
            else
            {
                targetPositionWithFixedHeight = new Vector3(targetPosition.x, transformToMove.position.y, targetPosition.z);
            }

            if (suddenly)
            {
                // Stops any move in progress so it does not keep driving the transform after the
                // jump.
                if (simpleMovableBehaviour.Status != ActivationStatus.Deactive)
                {
                    simpleMovableBehaviour.Deactivate(true);
                }
                transformToMove.transform.position = targetPositionWithFixedHeight;
            }
            else
            {
                if (AppSettingManager.Main.AvatarMovementVersion == AvatarMovementVersion.v1 && Application.isEditor)
                {
                    Debug.LogError("Should be unused");
                }
                simpleMovableBehaviour.startLocalPos = transformToMove.transform.position;
                simpleMovableBehaviour.endLocalPos = targetPositionWithFixedHeight;
                simpleMovableBehaviour.Deactivate(true);
                simpleMovableBehaviour.Activate(suddenly);
            }
        }
        if (!onlyPos)
        {
            if (suddenly)
            {
                transformToMove.rotation = targetRotation;
                // Subtracts the AR camera's local yaw so the camera itself ends up on the target
                // heading; e.g. target yaw 90 and camera local yaw 30 give a container yaw of 60.
                // This needs ArManager.main to be set.
                if (removeCameraRotOffset)
                {
                    transformToMove.eulerAngles = new Vector3(0, transformToMove.eulerAngles.y - ArManager.main.ArCamera.transform.localEulerAngles.y, 0);
                }
                else
                {

                    // Keeps only yaw, so the container stays level whatever pitch or roll the
                    // target had.
                    transformToMove.eulerAngles = new Vector3(0, transformToMove.eulerAngles.y, 0);
                }
            }
            else
            {
                if (AppSettingManager.Main.AvatarMovementVersion == AvatarMovementVersion.v1 && Application.isEditor)
                {
                    Debug.LogError("Should be unused");
                }
                float difAngle = Vector3.Angle(transformToMove.rotation * Vector3.forward, targetRotation * Vector3.forward);
                transformToMove.rotation = Quaternion.Slerp(transformToMove.rotation, targetRotation, slerpSpeed * Time.deltaTime * Mathf.Abs(difAngle) * (Mathf.Abs(difAngle) / 4));
                transformToMove.eulerAngles = new Vector3(0, transformToMove.eulerAngles.y, 0);
            }
        }
        // A call that moves the container raises ArCameraPositionReached at once, while the
        // updated event follows every call, rotation-only ones included.
        if (!onlyRot & suddenly)
        {
            ArCameraPositionReached();
        }
        ArCameraPositionOrRotationUpdated();
    }
    /// <summary>
    /// Combines the container's current rotation with the given one and applies the result at once;
    /// SetArCameraRot then drops pitch and roll.
    /// </summary>
    public virtual void AddGlobalCameraRot(Quaternion targetRotation)
    {
        Quaternion result = Quaternions.AddGlobalRotationAndRetrieve(transformToMove.transform.rotation, targetRotation);
        SetArCameraRot(result);
    }

    /// <summary>
    /// Checkear si la camara ha terminado su movimiento
    /// </summary>
    protected void OnActivationStatusChangeCamera(ActivationStatus activationStatus)
    {
        // Only reaching Active counts as arrival; other status changes are ignored.
        if (activationStatus == ActivationStatus.Active)
        {
            ArCameraPositionReached();
        }
    }
}
