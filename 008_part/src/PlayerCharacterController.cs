/*
 * Moves and turns a Unity CharacterController from an IControllerTargetProvider, which raises
 * InputAndTargetUpdated with a target pose. Init binds the provider and picks one of two regimes.
 * In hard-follow, the CharacterController is off, the separate collider is on, and the transform
 * is set straight to the target. In controller mode, each update applies gravity and jumping,
 * checks the ground, then moves and yaws according to the provider's ControllerMode. When the
 * provider is OverInputAndControllerManager.main, the component also follows that manager's
 * teleport and collision-mode events, registers itself with it and becomes the static
 * theOneWithMainProvider. Every update ends by raising the notification events.
 */
using System;
using LorlaRo.Common;
using UnityEngine;
using Debug = UnityEngine.Debug;


// ReSharper disable once CheckNamespace
public class PlayerCharacterController : MonoBehaviour, ICharacterNotifier
{
    #region Components

    public CharacterController characterController;
    public Collider capsule;
    public IControllerTargetProvider controllerTargetProvider;

    [SerializeField] bool _hasMainProvider = false;
    public bool HasMainProvider => _hasMainProvider;

    /// <summary>
    /// Set by Init when the provider is OverInputAndControllerManager.main; OnDestroy clears it
    /// only if it still refers to this instance.
    /// </summary>
    public static PlayerCharacterController theOneWithMainProvider;
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event Action CharacterControllerUpdated = () => { };
    /// <summary>
    /// Raised only when HasMainProvider is true; the bool is true when the update came from a
    /// teleport.
    /// </summary>
    public event Action<Transform, bool> NotifyLocalCharacterUpdate;

    #endregion

    public bool IsGrounded => isGrounded;

    /// <summary>
    /// Runs from the component's Inspector context menu to bind to the main manager without code.
    /// </summary>
    [ContextMenu("InitMainInputProvider")]
    protected void InitMainInputProvider()
    {
        Init(OverInputAndControllerManager.main);
    }

    #region MyParameters

    [Header("Move")] [Tooltip("Move speed of the character in m/s")]
    public float moveSpeed = 4.0f;

    [Tooltip("Sprint speed of the character in m/s")]
    public float sprintSpeed = 6.0f;

    [Tooltip("Acceleration and deceleration")]
    public float speedChangeRate = 10.0f;

    /// <summary>
    /// Floor on falling speed: JumpAndGravity adds gravity only while _verticalVelocity is above
    /// this value.
    /// </summary>
    private float _terminalVelocity = -53.0f;

    #endregion

    #region Parameters (These variables were previously serialized)

    [Header("Rotation")] [Tooltip("Rotation speed of the character")]
    public float rotationSpeed = 1f;

    [SerializeField] protected float XSensitivity = 2f;
    [SerializeField] protected float YSensitivity = 2f;
    [SerializeField] protected bool clampVerticalRotation = true;
    protected float MinimumX = -90F;
    protected float MaximumX = 90F;


    [Header("Grounded")] [Tooltip("If the character is grounded or not. Not part of the CharacterController built in grounded check")]
    [SerializeField] protected bool isGrounded = true;

    /// <summary>
    /// Subtracted from the transform's y to place the ground sphere, so the default -0.14 puts its
    /// center 0.14 m above the pivot.
    /// </summary>
    [Tooltip("Useful for rough ground")] public float groundedOffset = -0.14f;

    [Tooltip("What layers the character uses as ground")]
    public LayerMask groundLayers;
    
    [Tooltip(
        "The radius of the grounded check. Should match the radius of the CharacterController")]
    public float groundedRadius = 0.5f;


    [Header("Jump")] [Space(10)] [Tooltip("The height the player can jump")]
    public float jumpHeight = 1.2f;

    [Tooltip("The character uses its own gravity value. The engine default is -9.81f")]
    public float gravity = -15.0f;

    [Space(10)]
    [Tooltip(
        "Time required to pass before being able to jump again. Set to 0f to instantly jump again")]
    public float jumpTimeout = 0.1f;

    [Tooltip(
        "Time required to pass before entering the fall state. Useful for walking down stairs")]
    public float fallTimeout = 0.15f;

    #endregion

    #region Variables

    // Rotation
    private const float lookThreshold = 0.01f;
    /// <summary>
    /// Yaw accumulated by CameraRotationFromInput and resynced after each teleport or target
    /// rotation, so input turns continue from the current facing.
    /// </summary>
    private Quaternion lastTargetLocalRot;
   
    [ReadOnly] [SerializeField] float speed;
    [ReadOnly] [SerializeField] float _verticalVelocity;
   
    /// <summary>
    /// Counts down while grounded; a jump is allowed only once it reaches zero, and it is reset to
    /// jumpTimeout whenever the character is airborne.
    /// </summary>
    [ReadOnly] [SerializeField] float jumpTimeoutDelta;
    [ReadOnly] [SerializeField] float fallTimeoutDelta;
    private const float _threshold = 0.01f;

    #endregion

    #region Unity Lifecycle

    protected void Awake()
    {
    }

    /// <summary>
    /// The manager's events are static and outlive this object, so they are detached here;
    /// otherwise they would keep a reference to this destroyed component and call into it.
    /// </summary>
    protected void OnDestroy()
    {
        if (controllerTargetProvider != null)
        {
            controllerTargetProvider.InputAndTargetUpdated -= OnInputAndTargetUpdated;
        }

        OverInputAndControllerManager.OverLiveCollisionModeChanged -= OnOverLiveCollisionModeChanged;
        OverInputAndControllerManager.TeleportTargetUpdated -= OnTeleportTargetUpdated;
        
        OverInputAndControllerManager.main.UnregisterAsPlayerCharacterNotyfier(this);
     
        if (theOneWithMainProvider == this)
            theOneWithMainProvider = null;
    }

    /// <summary>
    /// Seeds the timeouts and the yaw reference from the scene pose before the first update.
    /// </summary>
    private void Start()
    {
        jumpTimeoutDelta = jumpTimeout;
        fallTimeoutDelta = fallTimeout;
        lastTargetLocalRot = transform.localRotation;
    }

    #endregion

    #region ControllerMethods

    /// <summary>
    /// Can be called again to switch provider: handlers on the old provider, and the manager's
    /// static events if the old provider was main, are removed first so repeated calls do not
    /// subscribe twice. Both regimes toggle capsule, so it must be assigned.
    /// </summary>
    public void Init(IControllerTargetProvider controllerTargetProvider)
    {
        if (this.controllerTargetProvider != null)
        {
            if (HasMainProvider)
            {
                OverInputAndControllerManager.OverLiveCollisionModeChanged -= OnOverLiveCollisionModeChanged;
                OverInputAndControllerManager.TeleportTargetUpdated -= OnTeleportTargetUpdated;
 
                OverInputAndControllerManager.main.UnregisterAsPlayerCharacterNotyfier(this);
            }
            
            this.controllerTargetProvider.InputAndTargetUpdated -= OnInputAndTargetUpdated;
        }

        if (characterController == null)
        {
            characterController = GetComponent<CharacterController>();
        }

        this.controllerTargetProvider = controllerTargetProvider;
        // Reference comparison: only the manager singleton itself counts as the main provider.
        _hasMainProvider = controllerTargetProvider == OverInputAndControllerManager.main;
        if (HasMainProvider)
        {
            theOneWithMainProvider = this;
        }

        controllerTargetProvider.InputAndTargetUpdated += OnInputAndTargetUpdated;

        // Hard-follow disables the CharacterController so it no longer moves the character, and
        // the plain collider takes over collisions.
        if (controllerTargetProvider.HardFollowTargetMode)
        {
            characterController.enabled = false;
            capsule.enabled = true;
            TeleportCharacterToTarget();
        }
        else
        {
            characterController.enabled = true;
            capsule.enabled = false;
            if (HasMainProvider)
            {
                OverInputAndControllerManager.TeleportTargetUpdated += OnTeleportTargetUpdated;
                OverInputAndControllerManager.OverLiveCollisionModeChanged +=
                    OnOverLiveCollisionModeChanged;

                // Applies the current collision mode once, because the event reports only later
                // changes.
                OnOverLiveCollisionModeChanged(OverInputAndControllerManager.main.OverLiveCollisionMode);
                
                OverInputAndControllerManager.main.RegisterAsPlayerCharacterNotyfier(this);

                TeleportCharacterToTarget();
                
                OverInputAndControllerManager.main.ResetArFoundationCameraHeight();
            }
            else
            {
                Debug.LogError("QUESTA COSA SUCCEDE MAI VERAMENTE?");
                TeleportCharacterToTarget();
            }
        }
    }

    /// <summary>
    /// The pos and rot arguments are not read; the pose is read back from the provider's TargetPos
    /// and TargetRot.
    /// </summary>
    protected void OnInputAndTargetUpdated(Vector3 pos, Quaternion rot)
    {

        if (controllerTargetProvider.HardFollowTargetMode)
        {
            TeleportCharacterToTarget();
        }
        else
        {
            // Gravity runs before the ground check, so it uses the grounded state left by the
            // previous update.
            JumpAndGravity();
            GroundedCheck();

            switch (controllerTargetProvider.ControllerMode)
            {
                case OverLiveControllerMode.ControllerFollowDirectlyInputs_Debug:
                case OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose:
                    MoveFromInput();
                    CameraRotationFromInput();
                    break;
                case OverLiveControllerMode.ControllerFollowInputToMove_AndATargetToRotate:
                    MoveFromInput();
                    CameraRotationToTarget();
                    break;
                case OverLiveControllerMode.ControllerFollowATargetToMoveAndRotate:
                    // Hybrid mode: any nonzero movement input overrides target following for this
                    // update, while rotation still follows the target.
                    if (OverInputAndControllerManager.main.UseFollowHybridMode &&
                        OverInputAndControllerManager.main.MovementInput.sqrMagnitude > 0)
                    {
                        MoveFromInput();
                    }
                    else
                    {
                        MovePlaneToTarget();
                    }

                    CameraRotationToTarget();
                    break;
            }
        }

        OnCharacterControllerUpdate();
    }

    protected void OnTeleportTargetUpdated(bool forceRotation)
    {
        // True also snaps the facing to the target; otherwise only the position moves and the
        // current yaw is kept.
        if (forceRotation)
        {
            TeleportCharacterToTarget();
        }
        else
        {
           TeleportCharacter(controllerTargetProvider.TargetPos);
        }
        
        // Passes true so listeners realign the camera to the new pose.
        OnCharacterControllerUpdate(true);
    }

    protected void OnOverLiveCollisionModeChanged(OverLiveCollisionMode overLiveCollisionMode)
    {
   
        // The character's own layer is stripped from the chosen mask, so the ground sphere is not
        // tested against it. Modes other than the two listed leave groundLayers unchanged.
        var previousLayer = this.gameObject.layer;
        switch (overLiveCollisionMode)
        {
            case OverLiveCollisionMode.NoCollision:
                groundLayers = OverInputAndControllerManager.main.PlayerNoCollisionLayersMask;
                groundLayers = LorlaRo.Common.EnumMasks.RemoveLayer(groundLayers.value, previousLayer);
                break;
            case OverLiveCollisionMode.Collision:
                groundLayers = OverInputAndControllerManager.main.PlayerCollisionLayersMask;
                groundLayers =LorlaRo.Common.EnumMasks.RemoveLayer(groundLayers.value, previousLayer);
                break;
        }
    }

    protected void OnCharacterControllerUpdate(bool forceCameraAlign=false)
    {
     
        if (HasMainProvider)
            NotifyLocalCharacterUpdate(transform, forceCameraAlign);
        CharacterControllerUpdated();
    }

    #endregion

    #region Locomotion

    private void GroundedCheck()
    {
        // set sphere position, with offset
        Vector3 spherePosition = new Vector3(transform.position.x,
            transform.position.y - groundedOffset, transform.position.z);
        // Triggers are ignored, so only solid colliders on groundLayers count as ground.
        isGrounded = Physics.CheckSphere(spherePosition, groundedRadius, groundLayers,
            QueryTriggerInteraction.Ignore);
    }

    /// <summary>
    /// Only yaw is applied: the horizontal look value turns the transform around its up axis,
    /// starting from lastTargetLocalRot.
    /// </summary>
    private void CameraRotationFromInput()
    {
        var lookInputs = OverInputAndControllerManager.main.LookInput;

        // if there is an input
        if (lookInputs.sqrMagnitude >= lookThreshold)
        {
            //Don't multiply mouse input by Time.deltaTime
            float deltaTimeMultiplier = 1.0f;
            
            // With XSensitivity 2, a look x of 1.5 adds 3 degrees of yaw in this update, with no
            // scaling by frame time.
            float x = lookInputs.x * XSensitivity * deltaTimeMultiplier;
            float y = lookInputs.y * YSensitivity * deltaTimeMultiplier;

            Quaternion targetLocalRot = lastTargetLocalRot;
            targetLocalRot *= Quaternion.Euler(0f, x, 0f);


            transform.localRotation = targetLocalRot;
            lastTargetLocalRot = targetLocalRot;
        }
    }

    /// <summary>
    /// Keeps only the target's heading: its forward vector is flattened onto the horizontal plane,
    /// so pitch and roll are dropped and the character stays upright.
    /// </summary>
    private void CameraRotationToTarget()
    {
        Quaternion targetLocalRot = controllerTargetProvider.TargetRot;
        targetLocalRot = Quaternion.LookRotation(
            Vector3.ProjectOnPlane(targetLocalRot * Vector3.forward, Vector3.up), Vector3.up);

        transform.rotation = targetLocalRot;
        // Stores the result so a later switch to input rotation starts from this heading.
        lastTargetLocalRot = transform.localRotation;

    }

    /// <summary>
    /// Eases the horizontal speed toward the target speed and moves along the character's own right
    /// and forward axes, with vertical velocity added in the same Move call.
    /// </summary>
    private void MoveFromInput()
    {
        OverInputAndControllerManager im = OverInputAndControllerManager.main;

        Vector2 moveInput = im.MovementInput;
        float targetSpeed = im.sprint ? sprintSpeed : moveSpeed;

        if (moveInput == Vector2.zero) targetSpeed = 0.0f;

        float currentHorizontalSpeed =
            new Vector3(characterController.velocity.x, 0.0f, characterController.velocity.z)
                .magnitude;

        float speedOffset = 0.1f;
        float inputMagnitude = im.analogMovement ? moveInput.magnitude : 1f;

        // Outside a 0.1 m/s band, the speed eases toward the target. For example, going from 0
        // toward 4 m/s with deltaTime 0.02 and speedChangeRate 10 gives a Lerp t of 0.2 and 0.8
        // m/s. Inside the band, the speed snaps to the target speed.
        if (currentHorizontalSpeed < targetSpeed - speedOffset ||
            currentHorizontalSpeed > targetSpeed + speedOffset)
        {
            speed = Mathf.Lerp(currentHorizontalSpeed, targetSpeed * inputMagnitude,
                Time.deltaTime * speedChangeRate);
            // Rounds to three decimals, e.g. 0.80049 becomes 0.8.
            speed = Mathf.Round(speed * 1000f) / 1000f;
        }
        else
        {
            speed = targetSpeed;
        }

        Vector3 inputForward = new Vector3(moveInput.x, 0.0f, moveInput.y).normalized * 0;
        if (moveInput != Vector2.zero)
        {
            inputForward = transform.right * moveInput.x + transform.forward * moveInput.y;
        }

        // The direction is normalized, so diagonal input is not faster; the magnitude comes only
        // from speed.
        Vector3 movement = inputForward.normalized * (speed * Time.deltaTime) +
                           new Vector3(0.0f, _verticalVelocity, 0.0f) * Time.deltaTime;
        characterController.Move(movement);
    }

    /// <summary>
    /// Closes the whole horizontal gap to the target in one Move call, though collisions can stop
    /// it short; vertical motion still comes only from gravity.
    /// </summary>
    private void MovePlaneToTarget()
    {
        if (!controllerTargetProvider.HardFollowTargetMode)
        {
            var targetPos = controllerTargetProvider.TargetPos;
            targetPos = new Vector3(targetPos.x,
                transform.position.y,
                targetPos.z);

            Vector3 movement = targetPos - transform.position;
            movement += new Vector3(0.0f, _verticalVelocity, 0.0f) * Time.deltaTime;

            characterController.Move(movement);
        }
        else
        {
            Debug.LogError("No");
        }
    }

    /// <summary>
    /// Snaps to TargetPos and TargetRot; in controller mode the rotation is reduced to yaw.
    /// </summary>
    public void TeleportCharacterToTarget()
    {
        TeleportCharacter(controllerTargetProvider.TargetPos, controllerTargetProvider.TargetRot);
    }

    protected void TeleportCharacter(Vector3 pos)
    {
        if (!controllerTargetProvider.HardFollowTargetMode)
        {
            // The controller is switched off around the direct transform write, because an enabled
            // CharacterController can override a position set on the transform.
            characterController.enabled = false;
            transform.position = pos;
            characterController.enabled = true;
        }
        else
        {
            transform.position = pos;
        }
    }

    protected void TeleportCharacter(Vector3 pos, Quaternion quaternion)
    {
        if (!controllerTargetProvider.HardFollowTargetMode)
        {
            characterController.enabled = false;
            transform.position = pos;
    
            quaternion = Quaternion.LookRotation(Vector3.ProjectOnPlane(quaternion * Vector3.forward, Vector3.up), Vector3.up);
            transform.rotation = quaternion;
            characterController.enabled = true;
            lastTargetLocalRot = transform.localRotation;
        }
        else
        {
            // In hard-follow the full target rotation, including pitch and roll, is copied.
            transform.position = pos;
            transform.rotation = quaternion;
            lastTargetLocalRot = transform.localRotation;
        }
    }

    private void JumpAndGravity()
    {
        if (isGrounded)
        {
            fallTimeoutDelta = fallTimeout;

            if (_verticalVelocity < 0.0f)
            {
                // Holds a small downward velocity while grounded instead of zero, so the
                // controller stays pressed to the ground.
                _verticalVelocity = -2f;
            }

            if (OverInputAndControllerManager.main.jump && jumpTimeoutDelta <= 0.0f)
            {
                // Launch speed that reaches jumpHeight under gravity: sqrt(1.2 * -2 * -15) =
                // sqrt(36) = 6 m/s with the defaults.
                _verticalVelocity = Mathf.Sqrt(jumpHeight * -2f * gravity);
            }

            // With jumpTimeout 0.1 and deltaTime 0.02, about five grounded updates pass after
            // landing before another jump is accepted.
            if (jumpTimeoutDelta >= 0.0f)
            {
                jumpTimeoutDelta -= Time.deltaTime;
            }
        }
        else
        {
            jumpTimeoutDelta = jumpTimeout;

            if (fallTimeoutDelta >= 0.0f)
            {
                fallTimeoutDelta -= Time.deltaTime;
            }

            // The jump flag is cleared while airborne, so a press in the air is not carried over
            // to the landing.
            OverInputAndControllerManager.main.jump = false;
        }

        // With gravity -15 and deltaTime 0.02, each update adds -0.3 m/s until the velocity is no
        // longer above -53.
        if (_verticalVelocity > _terminalVelocity)
        {
            _verticalVelocity += gravity * Time.deltaTime;
        }
    }

    #endregion

    #region DebugFunctions

    /// <summary>
    /// Draws the ground-check sphere with the same center and radius as GroundedCheck, green when
    /// grounded and red otherwise.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Color transparentGreen = new Color(0.0f, 1.0f, 0.0f, 0.35f);
        Color transparentRed = new Color(1.0f, 0.0f, 0.0f, 0.35f);

        if (isGrounded) Gizmos.color = transparentGreen;
        else Gizmos.color = transparentRed;

        // when selected, draw a gizmo in the position of, and matching radius of, the grounded collider
        Gizmos.DrawSphere(new Vector3(transform.position.x,
            transform.position.y - groundedOffset,
            transform.position.z), groundedRadius);
    }

    #endregion
}
