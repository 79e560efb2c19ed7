/*
 * Keeps the player's movement and look input and a target camera pose, and moves the AR camera
 * plane to follow a registered character. Awake subscribes to AR camera pose updates and builds
 * layer masks. Start applies the collision mode and starts a coroutine that clears updatedOnce at
 * the end of every frame, so LateUpdate can poll keyboard and mouse once per frame before
 * broadcasting the target pose. Character updates record lastCharacterPose and place the camera
 * according to the controller mode and AR system. Teleports run through InnerTeleportTo, which
 * drives a SimpleMovableBehaviour either instantly or over frames and copies its position into the
 * target.
 */
using LorlaRo.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for components that accept a 2D move direction; the manager below implements it by clamping
/// the direction to unit length.
/// </summary>
public abstract class InputsHandler : MonoBehaviour
{

    public abstract void MoveInput(Vector2 newMoveDirection);
}

public class OverInputAndControllerManager : InputsHandler, IControllerTargetProvider
{
    public static OverInputAndControllerManager main;
    public event System.Action<Vector3, Quaternion> InputAndTargetUpdated = (x, y) => { };

    /// <summary>
    /// Index i in each list is a physics layer number, and true means the player layers should
    /// collide with layer i in that collision mode.
    /// </summary>
    public List<bool> playerCollisionLayers = new List<bool>();
    public List<bool> playerNoCollisionLayers = new List<bool>();

    [Header("Collision Mode")]
    [SerializeField] OverLiveCollisionMode _overLiveCollisionMode;
    /// <summary>
    /// The setter stores the mode, reapplies the layer collision matrix through
    /// ChangeCollisionLayers, and then raises the static OverLiveCollisionModeChanged event.
    /// </summary>
    public OverLiveCollisionMode OverLiveCollisionMode
    {
        get => _overLiveCollisionMode; set
        {
            _overLiveCollisionMode = value;
            OverLiveCollisionModeChange();
            OverLiveCollisionModeChanged(_overLiveCollisionMode);
        }
    }
    /// <summary>
    /// The masks are rebuilt only by PrepareLayerMasks, which runs in Awake or from the context
    /// menu, so later edits to the bool lists do not reach the masks until it runs again.
    /// </summary>
    [ReadOnly][SerializeField] LayerMask playerCollisionLayersMask;
    public LayerMask PlayerCollisionLayersMask => playerCollisionLayersMask;
    [ReadOnly][SerializeField] LayerMask playerNoCollisionLayersMask;
    public LayerMask PlayerNoCollisionLayersMask => playerNoCollisionLayersMask;

    [Header("Controller Mode")]
    [SerializeField] OverLiveControllerMode _controllerMode;
    /// <summary>
    /// Setting a mode snaps the target to the current camera pose for the follow modes and clears
    /// updatedOnce.
    /// </summary>
    public OverLiveControllerMode ControllerMode
    {
        get => _controllerMode; set
        {
            _controllerMode = value;
            OverLiveControllerModeChange();
        }
    }
    /// <summary>
    /// Always false.
    /// </summary>
    public bool HardFollowTargetMode => false;

    [SerializeField] bool useFollowHybridMode;
    public bool UseFollowHybridMode { get => useFollowHybridMode; set => useFollowHybridMode = value; }

    [SerializeField] bool controllArFoundationCameraHeight;
    public bool ControllArFoundationCameraHeight { get => controllArFoundationCameraHeight; set => controllArFoundationCameraHeight = value; }
    [Header("SLAM")]
    [SerializeField] protected float maxHeightOffsetFromCharacter = 1f;

    [Header("Input")]
    [SerializeField] InputType _inputType;
    /// <summary>
    /// The setter calls OnInputTypeChange, whose body is empty.
    /// </summary>
    public InputType InputType { get => _inputType; set { _inputType = value; OnInputTypeChange(); } }
    [SerializeField] Vector2 _movementInput = new Vector2();
    public Vector2 MovementInput => _movementInput;
    [SerializeField] Vector2 lookInput = new Vector2();
    public Vector2 LookInput => lookInput;
    public bool jump;
    public bool sprint;
    public bool analogMovement;
    /// <summary>
    /// Set by UpdateInputData and cleared by the end-of-frame coroutine and by controller mode
    /// changes. It limits polling of the Input axes to one call per frame.
    /// </summary>
    bool updatedOnce;

    [Header("Target")]
    [SerializeField] Vector3 _targetPos;
    public Vector3 TargetPos => _targetPos;
    [SerializeField] Quaternion _targetRotation;
    public Quaternion TargetRot => _targetRotation;

    [Header("Read Only")]
    [ReadOnly][SerializeField] protected float lastResetCameraLocalHeight = 0;
    [ReadOnly][SerializeField] protected float accumulatedOffsetDebug = 0;

    [Header("Teleport")]
    public SimpleMovableBehaviour simpleMovableBehaviour;
    /// <summary>
    /// Returns 0 when no movable behaviour is assigned, and otherwise that behaviour's Progress.
    /// </summary>
    public float MoveProgress => simpleMovableBehaviour != null ? simpleMovableBehaviour.Progress : 0;
    public bool IsTeleporting => simpleMovableBehaviour.Status == ActivationStatus.Activating;
    public static event System.Action<bool> CanTeleportChange = x => { };
    [SerializeField] bool canTeleport = false;
    /// <summary>
    /// The setter raises CanTeleportChange on every assignment, even when the value does not
    /// change.
    /// </summary>
    public bool CanTeleport { get => canTeleport; set { canTeleport = value; CanTeleportChange(canTeleport); } }

    public static event System.Action<bool> TeleportTargetUpdated = x => { };
    public static event System.Action ForcedPositionReached = () => { };

    [ContextMenu("UpdatePlayerCollisionLayers")]
    protected void UpdatePlayerCollisionLayers()
    {
        // Rebuilds playerCollisionLayers as 32 entries from the current physics matrix of ArLayer:
        // entry i is true when ArLayer and layer i are not ignored.
        int arLayerNumber = LayerMask.NameToLayer("ArLayer");

        playerCollisionLayers.Clear();

        for (int i = 0; i < 32; i++)
        {
            playerCollisionLayers.Add(!Physics.GetIgnoreLayerCollision(arLayerNumber, i));
        }
    }

    [ContextMenu("ChangeCollisionEditor")]
    protected void ChangeCollisionEditor()
    {
        // Cycles the enum's integer value modulo 2, so 0 becomes 1 and 1 becomes 0. It goes
        // through the property setter, so the matrix and event are updated too.
        OverLiveCollisionMode = (OverLiveCollisionMode)(((int)OverLiveCollisionMode + 1) % 2);
    }

    [Header("Character")]
    [SerializeField] Pose lastCharacterPose;

    ICharacterNotifier currentCharacterNotifier;

    protected void Awake()
    {
        main = this;

        ArManager.ArCameraPoseUpdated += OnArCameraPoseUpdated;
        currentCharacterNotifier = null;

        // Runs after the serialized lists are loaded, so the masks match the inspector values at
        // startup.
        PrepareLayerMasks();
    }

    protected void OnDestroy()
    {
        ArManager.ArCameraPoseUpdated -= OnArCameraPoseUpdated;
    }

    protected void Start()
    {
        // The serialized mode is assigned without going through the setter, so the matrix is
        // applied once here without raising the change event.
        OverLiveCollisionModeChange();
        StartCoroutine(WaitForEndOfFrameCoroutine());
    }


    protected void LateUpdate()
    {
        // With Self, the Input axes are polled once per frame. With External, MovementInput
        // changes only through MoveInput. The target pose is broadcast every frame in either case.
        switch (InputType)
        {
            case InputType.Self:
                if (!updatedOnce)
                {
                    UpdateInputData();
                }

                break;
            case InputType.External:
                break;
            default:
                break;
        }

        InputAndTargetUpdated(TargetPos, TargetRot);
    }

    protected void OnInputTypeChange()
    {
    }

    protected void OverLiveControllerModeChange()
    {
        switch (ControllerMode)
        {
            case OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate:
            case OverLiveControllerMode.ControllerFollowATargetToMoveAndRotate:
                // Both follow modes snap the target to the camera pose. When a character is
                // registered, the camera's y is replaced by the character's y. For example, a
                // camera at (2, 1.6, 3) and a character at y 0 give a target of (2, 0, 3).
                if (ArManager.main != null)
                {
                    if (currentCharacterNotifier == null)
                        _targetPos = new Vector3(ArManager.main.ArCamera.transform.position.x, ArManager.main.ArCamera.transform.position.y, ArManager.main.ArCamera.transform.position.z);
                    else
                        _targetPos = new Vector3(ArManager.main.ArCamera.transform.position.x, lastCharacterPose.position.y, ArManager.main.ArCamera.transform.position.z);
                    _targetRotation = ArManager.main.ArCamera.transform.rotation;
                }
                break;
            case OverLiveControllerMode.ControllerFollowDirectlyInputs_Debug:
                break;
            case OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose:
                break;
            default:
                break;
        }

        updatedOnce = false;
    }

    protected void OverLiveCollisionModeChange()
    {
        ChangeCollisionLayers();
    }

    protected void OnArCameraPoseUpdated(ARUpdatePoseType arUpdatePoseType)
    {
        // Pose updates caused by camera alignment are ignored. Every other update snaps the target
        // the same way as the follow modes do.
        if (arUpdatePoseType == ARUpdatePoseType.OnArCameraAlign)
            return;

        if (ArManager.main != null)
        {
            if (currentCharacterNotifier == null)
                _targetPos = new Vector3(ArManager.main.ArCamera.transform.position.x, ArManager.main.ArCamera.transform.position.y, ArManager.main.ArCamera.transform.position.z);
            else
                _targetPos = new Vector3(ArManager.main.ArCamera.transform.position.x, lastCharacterPose.position.y, ArManager.main.ArCamera.transform.position.z);
            _targetRotation = ArManager.main.ArCamera.transform.rotation;
        }
    }

    public override void MoveInput(Vector2 newMoveDirection)
    {
        // Clamps the move direction to length 1 and keeps its direction. For example, (1, 1) with
        // magnitude 1.414 becomes (0.707, 0.707), while (0.3, 0.4) is kept as it is.
        if (newMoveDirection.magnitude > 1)
            _movementInput = newMoveDirection.normalized;
        else
            _movementInput = newMoveDirection;
    }

    protected void UpdateInputData()
    {
        float horizontalInput = Input.GetAxis("Horizontal");
        float verticalInput = Input.GetAxis("Vertical");
        // Unlike MoveInput, this vector is not clamped, so diagonal keys can give a length above
        // 1.
        _movementInput = new Vector2(horizontalInput, verticalInput);


        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        lookInput = new Vector2(mouseX, mouseY);

        updatedOnce = true;
    }

    public void ForceMoveAndRotate_ToRefreshCameraPosion(Vector3 teleportCameraTargetPos,  Quaternion teleportCameraTargetRot)
    {
        // Requires a registered character. Moves the character to the camera's x and z at the
        // character's own height, applies the rotation, teleports instantly with forced rotation,
        // and then recalibrates the camera height baseline.
        if(currentCharacterNotifier == null)
        {
            Debug.LogError("NOOOOOOO ForceMoveAndRotate_ToRefreshCameraPosion ");
            return;
        }
        Vector3 teleportCharacterTargetPos;
        if (currentCharacterNotifier == null)
            teleportCharacterTargetPos = new Vector3(teleportCameraTargetPos.x, teleportCameraTargetPos.y - 1.6f, teleportCameraTargetPos.z);
        else
            teleportCharacterTargetPos = new Vector3(teleportCameraTargetPos.x, lastCharacterPose.position.y, teleportCameraTargetPos.z);
        _targetRotation = teleportCameraTargetRot;
        InnerTeleportTo(teleportCharacterTargetPos, true, true, true);
        ResetArFoundationCameraHeight();
    }

    /// <summary>
    /// Teleports instantly, with forced rotation, ignoring CanTeleport.
    /// </summary>
    public void ForceMoveAndRotateSuddenly(Vector3 teleportTargetPos, Quaternion teleportTargetRot)
    {
        _targetRotation = teleportTargetRot;
        InnerTeleportTo(teleportTargetPos, true, true, true);
    }

    public void ForceMoveTo(Vector3 teleportTargetPos)
    {
        // Teleports instantly, ignoring CanTeleport, without forcing rotation.
        InnerTeleportTo(teleportTargetPos, true, false, true);

    }

    public void TeleportTo(Vector3 teleportTargetPos, bool suddenly)
    {
        // The only entry point that respects CanTeleport. It either jumps or animates, depending
        // on suddenly.
        InnerTeleportTo(teleportTargetPos, suddenly, false, false);
    }

    protected void InnerTeleportTo(Vector3 teleportTargetPos, bool suddenly, bool forceRotation, bool force)
    {
        // Teleporting needs a registered character. It also needs CanTeleport, unless force is
        // set.
        if (currentCharacterNotifier == null || (!CanTeleport && !force))
        {
            Debug.LogError("Cant TELEPORT if no character notifier or cant teleport 1 " + currentCharacterNotifier);
            Debug.LogError("Cant TELEPORT if no character notifier or cant teleport 2 " + CanTeleport);
            Debug.LogError("Cant TELEPORT if no character notifier or cant teleport 3 " + force);
            return;
        }

        simpleMovableBehaviour.startLocalPos = lastCharacterPose.position;
        simpleMovableBehaviour.endLocalPos = teleportTargetPos;

        // Deactivating before activating restarts the movable behaviour from the new start and end
        // positions.
        simpleMovableBehaviour.Deactivate(true);

        if (suddenly)
        {
            // In the instant path, the movable's position is copied into the target first, and
            // then TeleportTargetUpdated receives forceRotation before ForcedPositionReached
            // fires.
            simpleMovableBehaviour.Activate(true);
            _targetPos = simpleMovableBehaviour.transform.position;
            TeleportTargetUpdated(forceRotation);
            ForcedPositionReached();
        }
        else
        {
            StartCoroutine(StartTeleporting());
        }
    }

    IEnumerator StartTeleporting()
    {
        simpleMovableBehaviour.Activate(false);
        // Each frame while the move is Activating, the target follows the movable and
        // TeleportTargetUpdated fires without forced rotation. ForcedPositionReached fires only if
        // the move ends in the Active state, so an interrupted move raises nothing.
        while(simpleMovableBehaviour.Status == ActivationStatus.Activating)
        {
            _targetPos = simpleMovableBehaviour.transform.position;
            TeleportTargetUpdated(false);
            yield return null;
        }
        if(simpleMovableBehaviour.Status == ActivationStatus.Active)
        {
            ForcedPositionReached();
        }
    }

    public void RegisterAsPlayerCharacterNotyfier(ICharacterNotifier iCharacterNotifier)
    {
        // Only one notifier drives the camera at a time. The previous one is unsubscribed first,
        // so registering the same notifier twice still leaves a single subscription.
        if (currentCharacterNotifier != null)
            currentCharacterNotifier.NotifyLocalCharacterUpdate -= NotifyLocalCharacterUpdate;
        currentCharacterNotifier = iCharacterNotifier;
        currentCharacterNotifier.NotifyLocalCharacterUpdate += NotifyLocalCharacterUpdate;
    }

    public void UnregisterAsPlayerCharacterNotyfier(ICharacterNotifier iCharacterNotifier)
    {
        // A notifier that is not the current one is ignored.
        if (currentCharacterNotifier != null && currentCharacterNotifier == iCharacterNotifier)
        {
            currentCharacterNotifier.NotifyLocalCharacterUpdate -= NotifyLocalCharacterUpdate;
            currentCharacterNotifier = null;
        }
    }

    private void NotifyLocalCharacterUpdate(Transform selderexLivePlayerCharacterControllerTransform, bool forceCameraAlign = false)
    {
        Transform transformtarget = selderexLivePlayerCharacterControllerTransform;

        UpdateCameraPositionBasedOnTransform(transformtarget, forceCameraAlign);
    }

    private void UpdateCameraPositionBasedOnTransform(Transform transformTarget, bool forceCameraAlign)
    {
        if (currentCharacterNotifier == null)
        {
            Debug.LogError("CAMERA      Cant update camera position if no character notifier");
            return;
        }

        // The pose is stored before the mode switch, so target snapping and teleports use the
        // latest character position.
        lastCharacterPose = new Pose(transformTarget.position, transformTarget.rotation);

        // Debug mode places the camera plane directly at the character pose. Input-to-move mode
        // works only with gyro or fake AR and logs an error under ArFoundation. Target-follow mode
        // works only under ArFoundation. Any other mode, such as
        // ControllerFollowDirectlyInputs_ButDontUpdateCameraPose, leaves the camera untouched.
        switch (ControllerMode)
        {
            case OverLiveControllerMode.ControllerFollowDirectlyInputs_Debug:
                ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(transformTarget.position, transformTarget.rotation
                    , false, false, true, true, true);
                break;
            case OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate:
                switch (ArManager.main.ArSystem)
                {
                    case ArSystem.OnlyGyroAr:
                    case ArSystem.FakeAr:
                        // A forced align uses the character's rotation. Otherwise the identity
                        // rotation is passed with a different flag set.
                        if (forceCameraAlign)
                        {
                            ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(transformTarget.position, transformTarget.rotation
                            , false, false, true, true, true);
                        }
                        else
                        {
                            ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(transformTarget.position, Quaternion.identity
                            , false, true, true, false, true);
                        }
                        break;
                    case ArSystem.ArFoundation:
                        Debug.LogError("Non funzionerabbe con lo slam acceso");
                        break;
                    default:
                        break;
                }
                break;
            case OverLiveControllerMode.ControllerFollowATargetToMoveAndRotate:
                switch (ArManager.main.ArSystem)
                {
                        case ArSystem.OnlyGyroAr:
                        case ArSystem.FakeAr:
                        Debug.LogError("Questa modalità è pensata per lo SLAM che muove la telecamera in maniera autonoma");
                        break;
                    case ArSystem.ArFoundation:
                        if (ControllArFoundationCameraHeight)
                        {
                            // The camera's local height change since the last reset is clamped to
                            // maxHeightOffsetFromCharacter, and the excess is kept in
                            // accumulatedOffsetDebug. For example, a baseline of 1.2 and a current
                            // 2.7 give a distance of 1.5, which is clamped to 1.0 with excess 0.5,
                            // so the camera plane goes to character y + 2.6.
                            float localHeightDistance = ArManager.main.ArCamera.transform.localPosition.y - lastResetCameraLocalHeight;
                            if (Mathf.Abs(localHeightDistance) > maxHeightOffsetFromCharacter)
                            {
                                accumulatedOffsetDebug = localHeightDistance - maxHeightOffsetFromCharacter * Mathf.Sign(localHeightDistance);
                                localHeightDistance = maxHeightOffsetFromCharacter * Mathf.Sign(localHeightDistance);
                            }

                            Vector3 postionWithCorrectHeight = new Vector3(transformTarget.position.x, transformTarget.position.y + (1.6f + localHeightDistance), transformTarget.position.z);

                            if (forceCameraAlign)
                            {
                                ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(postionWithCorrectHeight, transformTarget.rotation, false, false, true, true, true);
                            }
                            else
                            {
                                ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(postionWithCorrectHeight, Quaternion.identity, false, true, true, false, true);
                            }
                        }
                        else
                        {
                            // Without height control, the plane is placed at the character
                            // position itself, and the last flag is false.
                            if (forceCameraAlign)
                            {
                                ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(transformTarget.position, transformTarget.rotation, false, false, true, true, false);
                            }
                            else
                            {
                                ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(transformTarget.position, Quaternion.identity, false, true, true, false, false);
                            }
                        }
                        break;
                    default:
                        break;
                }
                break;
        }
    }

    [ContextMenu("ResetArFoundationCameraHeight")]
    public void ResetArFoundationCameraHeight()
    {
        if (ControllArFoundationCameraHeight)
        {
            // Skips the reset while the session is not running, except with ArFoundation.
            if (ArManager.main != null
                && ArManager.main.ArSessionStatus != ARSessionStatus.Started
                && ArManager.main.ArSystem != ArSystem.ArFoundation)
            {
                return;
            }

            // Places the camera plane 1.6 above the character, then records the camera's resulting
            // local height as the new baseline and clears the accumulated excess.
            Vector3 postionWithCorrectHeight = lastCharacterPose.position + new Vector3(0, 1.6f, 0);
            ArCameraSpaceManager.main.SetArCameraPlanePosAndRot(postionWithCorrectHeight, Quaternion.identity, false, true, true, false, true);
            lastResetCameraLocalHeight = ArManager.main.ArCamera.transform.localPosition.y;
            accumulatedOffsetDebug = 0;
        }
        else
        {
            Debug.LogError("Cant reset height if can controll camera height");
        }
    }

    public void AddGlobalCameraRot(Quaternion quaternion)
    {
        // The non-v1 rotation path of ArCameraScreenTouchBehaviour passes through here.
        ArCameraSpaceManager.main.AddGlobalCameraRot(quaternion);
    }

    public static event System.Action<OverLiveCollisionMode> OverLiveCollisionModeChanged = x => { };

    void ChangeCollisionLayers()
    {
        int selderexLayerNumber = LayerMask.NameToLayer("SelderexPlayer");
        int selderexLocalLayerNumber = LayerMask.NameToLayer("SelderexLocalPlayer");

        // For each index i in the list of the chosen mode, both player layers ignore layer i where
        // the entry is false. For example, playerCollisionLayers[4] false in Collision mode stops
        // collisions with layer 4. Layers past the list's count keep their previous matrix state.
        switch (OverLiveCollisionMode)
                {
            case OverLiveCollisionMode.NoCollision:
                for(int i = 0; i < playerNoCollisionLayers.Count; i++)
                {
                    Physics.IgnoreLayerCollision(selderexLayerNumber, i, !playerNoCollisionLayers[i]);
                    Physics.IgnoreLayerCollision(selderexLocalLayerNumber, i, !playerNoCollisionLayers[i]);
                }
                break;
            case OverLiveCollisionMode.Collision:
                for (int i = 0; i < playerCollisionLayers.Count; i++)
                {
                    Physics.IgnoreLayerCollision(selderexLayerNumber, i, !playerCollisionLayers[i]);
                    Physics.IgnoreLayerCollision(selderexLocalLayerNumber, i, !playerCollisionLayers[i]);
                }
                break;
            default:
                break;
        }
    }

    [ContextMenu("PrepareLayerMasks")]
    protected void PrepareLayerMasks()
    {
        // Each index whose entry is true is added to the mask through AddLayer, and the mask
        // starts empty each time.
        playerCollisionLayersMask = new LayerMask();

        for (int i = 0; i < playerCollisionLayers.Count; i++)
        {
            if (playerCollisionLayers[i])
            {
                playerCollisionLayersMask = playerCollisionLayersMask.AddLayer(i);
            }
        }

        playerNoCollisionLayersMask = new LayerMask();

        for (int i = 0; i < playerNoCollisionLayers.Count; i++)
        {
            if (playerNoCollisionLayers[i])
            {
                playerNoCollisionLayersMask = playerNoCollisionLayersMask.AddLayer(i);
            }
        }
    }

    IEnumerator WaitForEndOfFrameCoroutine()
    {
        while (true)
        {
            // Clearing after the frame is rendered lets the next LateUpdate poll input again. The
            // loop runs for as long as the coroutine is alive.
            yield return new WaitForEndOfFrame();
            updatedOnce = false;
        }
    }
}
