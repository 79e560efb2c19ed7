using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorlaRo.Common;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Primary controller script for selderex object.
/// </summary>
public class SelderexControllableObject : MonoBehaviour
{
    #region fields
    #region constants

    // animation IDs
    [Header("Constants")]
    private const string WALK_ANIMATION_NAME = "walk 01";
    private const string WALK_ANIMATION_NAME_2 = "01 walk";
    private const string WALK_ANIMATION_NAME_3 = "walk";
    private const string IDLE_ANIMATION_NAME = "idle 01";
    private const string IDLE_ANIMATION_NAME_2 = "01 idle";
    private const string IDLE_ANIMATION_NAME_3 = "idle";
    // Fallback animations for 'walking' and 'idling'
    private const string FALLBACK_ANIMATION_NAME = "flying 01";
    private const string FALLBACK_ANIMATION_NAME_2 = "01 flying";
    private const string FALLBACK_ANIMATION_NAME_3 = "fly";
    private const string FALLBACK_ANIMATION_NAME_4 = "flying";

    // misc constants
    private const float CHARACTER_CONTROLLER_SKIN_WIDTH = 0.0001f;
    private const float GRAVITY_VALUE = -9.81f;
    private const float AR_MESH_CHECK_RADIUS = 1f;
    private const float GROUND_CHECK_RADIUS = 0.001f;
    private const float WALK_SPEED_MULTIPLIER = 1.5f; // 50% speed boost
    private const float INTERPOLATION_VALUE_MULTIPLIER = 0.5f;
    private const float INTERPOLATION_MIN_VALUE = 0f;
    private const float INTERPOLATION_MAX_VALUE = 1f;
    private const float MIN_GRAVITY_VALUE = 0f;
    private const float MAX_GRAVITY_VALUE = 1f;

    // scaling constants
    public const string ANIMATION_SPEED_NAME = "anim_speed";
    public const string OBJECT_SPEED_NAME = "move_speed";
    #endregion
    #region player speed variables

    [Header("Player")]
    [Tooltip("Move speed of the character in m/s")]
    public float moveSpeed = 20f;
    [SerializeField] private float _moveSpeedMultiplierOverride = -1f;

    [Tooltip("Acceleration and deceleration")]
    public float SpeedChangeRate = 100f;
    [Tooltip("How fast the character turns to face movement direction")]
    [Range(0f, 0.3f)]
    public float RotationSmoothTime = 0.12f;
    [SerializeField] private float defaultSpeedAnimationMultiplier = 1.9f;
    [SerializeField] private float _animationSpeedMultiplierOverride = -1f;



    #endregion
    #region wall-check

    [SerializeField] private bool existAnArMeshUnderFeet = true;
    [SerializeField] private List<ArFoundationMeshes> arFoundationGroundMeshes = new();

    #endregion
    #region gravity

    public LayerMask GroundLayers { get => groundLayers; set => groundLayers = value; }
    [Header("Player Grounded")]
    [SerializeField, ReadOnly] private bool isGrounded;
    [Tooltip("What layers the character uses as ground")]
    [SerializeField] private LayerMask groundLayers;
    [SerializeField] private bool applyGravityOnlyIfArFoundationGroundCheck = false;
    #endregion
    #region walk / idle system

    public AnimationClip WalkAnimation => _walkAnimation;
    public AnimationClip DefaultClip => _defaultClip;

    #endregion
    #region trigger controller

    [Header("NEW")]
    private Vector3 startPosition;
    [SerializeField] private TouchTrigger touchTrigger;
    #endregion

    #region internal

    [Header("Internal")]
    private float _speed;
    private float _targetRotation;
    private float _rotationVelocity;
    private float _verticalVelocity;
    private AnimationClip _walkAnimation;
    private AnimationClip _defaultClip;
    private bool _isPlayingWalkAnimation;
    private bool _isPlayingIdleAnimation;
    private float _lastInputMagniture;
    private float _lastVelocity;

    private float gravityInterpolationValue;
    private Coroutine arFoundationCallback;
    #endregion
    #region public getters / setters

    public bool ApplyGravityOnlyIfArFoundationGroundCheck
    {
        get => applyGravityOnlyIfArFoundationGroundCheck;
        set
        {
            applyGravityOnlyIfArFoundationGroundCheck = value;
            if (arFoundationCallback != null) StopCoroutine(arFoundationCallback);
            MainPlaneManager.MainPlaneStatusChanged -= MainArPlaneManager_MainPlaneStatusChanged;
            if (applyGravityOnlyIfArFoundationGroundCheck)
            {
                arFoundationCallback = StartCoroutine(RegisterToArFoundationCallback());
                MainPlaneManager.MainPlaneStatusChanged += MainArPlaneManager_MainPlaneStatusChanged;
            }
        }
    }

    public event Action OnWalkAnimationPlayed;
    #endregion
    #endregion
    #region private variables

    #region object references

    private Animation objectAnimations;
    private CharacterController _characterController;
    private StarterAssetsInputs _input;
    public Animation ObjectAnimations { get => objectAnimations; private set => objectAnimations = value; }
    public StarterAssetsInputs Input
    {
        get
        {
            if (_input == null) _input = gameObject.GetOrAddComponent<StarterAssetsInputs>();
            return _input;
        }
        set => _input = value;
    }
    #endregion
    #endregion
    #region messaging calls

    public float MoveSpeedMultiplierOverride { get => _moveSpeedMultiplierOverride; set => _moveSpeedMultiplierOverride = value; }
    public float AnimationSpeedMultiplierOverride { get => _animationSpeedMultiplierOverride; set => _animationSpeedMultiplierOverride = value; }
    private void Awake()
    {
        _characterController = gameObject.GetOrAddComponent<CharacterController>();
        if (ControlOnTouch)
        {
            touchTrigger = gameObject.GetOrAddComponent<TouchTrigger>();
            touchTrigger.OneClickEvent += TouchTrigger_OneClickEvent;
        }
        startPosition = transform.position;
    }
    private void OnDestroy()
    {
        UnsubscribeFromObjectTouch();
        if (touchTrigger != null && ControlOnTouch)
        {
            touchTrigger.OneClickEvent -= TouchTrigger_OneClickEvent;
        }
    }
    private void Start()
    {
        UpdateOverrideVariables();

        ResizeCharacterController();

        ChangeCharacterSpeed();

        if (_input == null) _input = gameObject.GetOrAddComponent<StarterAssetsInputs>();

        SetupAnimation();

        
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned += SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
    }
    private void Update()
    {
        if (ApplyGravityOnlyIfArFoundationGroundCheck)
        {
            existAnArMeshUnderFeet = IsArGroundMeshCheck();
        }

        isGrounded = IsGroundedCheck();

        ApplyGravity();
        Move();
        Animate();
    }
    #endregion
    #region object management

    private void Move()
    {
        // set target speed based on move speed
        float targetSpeed = moveSpeed;


        // if there is no input, set the target speed to 0
        if (Input.move == Vector2.zero)
        {
            targetSpeed = 0f;
        }

        // a reference to the players current horizontal velocity
        float currentHorizontalSpeed =
            new Vector3(_characterController.velocity.x, 0f, _characterController.velocity.z).magnitude;

        float speedOffset = 0.1f;
        float inputMagnitude = Input.analogMovement ? Input.move.magnitude : 1f;

        var lastInputMagnitudeCheck = inputMagnitude < _lastInputMagniture;
        if (currentHorizontalSpeed < targetSpeed - speedOffset ||
            currentHorizontalSpeed > targetSpeed + speedOffset || lastInputMagnitudeCheck)
        {
            // creates curved result rather than a linear one giving a more organic speed change
            // note T in Lerp is clamped, so we don't need to clamp our speed
            _lastInputMagniture = inputMagnitude;

            _speed = Mathf.Lerp(
                currentHorizontalSpeed,
                targetSpeed * inputMagnitude,
                Time.deltaTime * SpeedChangeRate);

            // round speed to 3 decimal places
            _speed = Mathf.Round(_speed * 1000f) / 1000f;
        }
        else
        {
            _speed = targetSpeed;
        }

        // don't let the player move faster than the cap set by 'moveSpeed'
        if (_speed > targetSpeed)
        {
            _speed = targetSpeed;
        }

        // normalise input direction
        Vector3 inputDirection = new Vector3(Input.move.x, 0f, Input.move.y).normalized;

        // if there is a move input rotate player when the player is moving
        if (Input.move != Vector2.zero && ArManager.main != null)
        {
            _targetRotation = Mathf.Atan2(inputDirection.x, inputDirection.z) * Mathf.Rad2Deg + ArManager.main.ArCamera.transform.eulerAngles.y;
            float smoothedRotation = Mathf.SmoothDampAngle(transform.eulerAngles.y, _targetRotation, ref _rotationVelocity, RotationSmoothTime);

            // rotate to face input direction relative to camera position
            transform.rotation = Quaternion.Euler(0.0f, smoothedRotation, 0.0f);
        }

        if (double.IsNaN(_targetRotation))
        {
            _targetRotation = 0;
        }

        Vector3 targetDirection = Quaternion.Euler(0.0f, _targetRotation, 0.0f) * Vector3.forward;

        // move the player
        _characterController.Move(targetDirection.normalized * (_speed * Time.deltaTime * WALK_SPEED_MULTIPLIER) +
                                  new Vector3(0.0f, _verticalVelocity * GRAVITY_VALUE, 0.0f) * Time.deltaTime);
    }




    private void Animate()
    {
        if (ObjectAnimations == null || _characterController == null) return;

        if (Input.move != Vector2.zero)
        {
            if (!_isPlayingWalkAnimation)
            {
                _isPlayingWalkAnimation = true;
                _isPlayingIdleAnimation = false;

                ObjectAnimations.clip = _walkAnimation;
                ObjectAnimations.Play();

                OnObjectAnimationIsPlayed?.Invoke();
                OnWalkAnimationPlayed?.Invoke();
            }

            var currentVelocity = Vector3.ProjectOnPlane(_characterController.velocity, Vector3.up).magnitude;

            if (currentVelocity != _lastVelocity)
            {
                _lastVelocity = currentVelocity;

                var multiplier = defaultSpeedAnimationMultiplier;
                if (AnimationSpeedMultiplierOverride >= 0) multiplier = AnimationSpeedMultiplierOverride;

                var speedAnimation = currentVelocity / (_characterController.height * transform.localScale.x) * multiplier;

                if (ObjectAnimations.clip != null)
                {
                    var animationClipName = ObjectAnimations.clip.name;
                    ObjectAnimations[animationClipName].speed = speedAnimation;
                }
            }
        }
        else
        {
            if (!_isPlayingIdleAnimation)
            {
                _isPlayingIdleAnimation = true;
                _isPlayingWalkAnimation = false;

                ObjectAnimations.clip = _defaultClip;
                ObjectAnimations.Play();

                OnObjectAnimationIsPlayed?.Invoke();
            }
        }
    }
    #region gravity

    /// <summary>
    /// Controls how the object should have physics affected and behave
    /// </summary>
    private void ApplyGravity()
    {
        var shouldApplyGravity = !isGrounded;

        if (ApplyGravityOnlyIfArFoundationGroundCheck)
        {
            shouldApplyGravity = shouldApplyGravity && existAnArMeshUnderFeet;
        }

        if (shouldApplyGravity)
        {
            _verticalVelocity = Mathf.Lerp(MIN_GRAVITY_VALUE, MAX_GRAVITY_VALUE, gravityInterpolationValue);
            if (gravityInterpolationValue <= INTERPOLATION_MAX_VALUE)
            {
                gravityInterpolationValue += (INTERPOLATION_VALUE_MULTIPLIER * Time.deltaTime);
            }
        }
        else
        {
            _verticalVelocity = MIN_GRAVITY_VALUE;
            gravityInterpolationValue = INTERPOLATION_MIN_VALUE;
        }
    }
    #endregion
    #endregion


    #region model override
    private void UpdateOverrideVariables()
    {
        Transform animationSpeedMultiplier = null;
        Transform moveSpeedMultiplier = null;
        foreach (var childTransform in transform.GetChildren())
        {
            foreach (var objectTransform in childTransform.GetChildren())
            {
                if (animationSpeedMultiplier != null && moveSpeedMultiplier != null) break;
                if (animationSpeedMultiplier == null && string.Equals(objectTransform.name, ANIMATION_SPEED_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    animationSpeedMultiplier = objectTransform;
                    continue;
                }
                if (moveSpeedMultiplier == null && string.Equals(objectTransform.name, OBJECT_SPEED_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    moveSpeedMultiplier = objectTransform;
                    continue;
                }
            }
        }

        if (animationSpeedMultiplier != null) AnimationSpeedMultiplierOverride = animationSpeedMultiplier.localScale.y;
        if (moveSpeedMultiplier != null) MoveSpeedMultiplierOverride = moveSpeedMultiplier.localScale.y;
    }
    #endregion



    #region object management

    public void OnOneClickEventTriggered()
    {
        TouchTrigger_OneClickEvent();
    }

    private void TouchTrigger_OneClickEvent()
    {
        UpdateOverrideVariables();

        SetupAnimation();
        SelderexControllableObjectControllerManager.main.AssignReferencesToJoystick(this);
    }
    private void SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned(SelderexControllableObject newObject)
    {
        if (newObject == this) return;
        _isPlayingIdleAnimation = false;
        _isPlayingWalkAnimation = false;
    }

    private void ObjectModelFingerEdit_OnModelHasZoomed()
    {
        _verticalVelocity = 0;
        ResizeCharacterController();
        ChangeCharacterSpeed();
    }

    private void MainArPlaneManager_MainPlaneStatusChanged(MainPlaneStatus newStatus)
    {
        if (newStatus == MainPlaneStatus.WaitingForRelocalization)
        {
            arFoundationGroundMeshes.Clear();
        }
    }
    #endregion



    #region coroutines
    private IEnumerator RegisterToArFoundationCallback() // Hack: Just to avoid timing error
    {
        yield return null;
    }
    #endregion
    /// <summary>
    /// Event declared to manage the OnChange from Model to apply behaviour
    /// </summary>
    public event Action OnObjectAnimationIsPlayed;


    public static bool IsAWalkAnimation(string name)
    {
        string animationName = name.ToLower();
        return animationName == WALK_ANIMATION_NAME
            || animationName == WALK_ANIMATION_NAME_2
            || animationName == WALK_ANIMATION_NAME_3;
    }

    public static bool IsAnIdleAnimation(string name)
    {
        string animationName = name.ToLower();
        return animationName == IDLE_ANIMATION_NAME
            || animationName == IDLE_ANIMATION_NAME_2
            || animationName == IDLE_ANIMATION_NAME_3;
    }

    /// <summary>
    /// This method looks for valid animations using its internal fallback 
    /// </summary>
    private void SetupAnimation()
    {
        if (ObjectAnimations == null)
            ObjectAnimations = GetComponentInChildren<Animation>();

        if (ObjectAnimations != null)
        {
            foreach (AnimationState animationState in ObjectAnimations)
            {
                string animationStateName = animationState.name.ToLower();
                if (animationStateName == WALK_ANIMATION_NAME
                    || animationStateName == WALK_ANIMATION_NAME_2
                    || animationStateName == WALK_ANIMATION_NAME_3)
                {
                    _walkAnimation = animationState.clip;
                }

                if (animationStateName == IDLE_ANIMATION_NAME
                    || animationStateName == IDLE_ANIMATION_NAME_2
                    || animationStateName == IDLE_ANIMATION_NAME_3) //Idle animation defining step
                {
                    _defaultClip = animationState.clip;
                }
                if (_walkAnimation != null && _defaultClip != null) break;
            }

            if (_walkAnimation == null)
                foreach (AnimationState animationState in ObjectAnimations)
                {
                    if (animationState.name.ToLower().Contains(WALK_ANIMATION_NAME_3)) //Fallback Animations Step.
                    {
                        _walkAnimation = animationState.clip;
                    }

                    if (_walkAnimation != null) break;
                }
            if (_walkAnimation == null)
            {
                foreach (AnimationState animationState in ObjectAnimations)
                {
                    string animationStateName = animationState.name.ToLower();
                    if (animationStateName == FALLBACK_ANIMATION_NAME
                        || animationStateName == FALLBACK_ANIMATION_NAME_2
                        || animationStateName == FALLBACK_ANIMATION_NAME_3
                        || animationStateName == FALLBACK_ANIMATION_NAME_4)
                    {
                        _walkAnimation = animationState.clip;
                    }

                    if (_walkAnimation != null) break;
                }
            }

            if (_walkAnimation == null)
            {
                foreach (AnimationState animationState in ObjectAnimations)
                {
                    if (animationState.name.ToLower().Contains(FALLBACK_ANIMATION_NAME_3)) //Fallback Animations Step.
                    {
                        _walkAnimation = animationState.clip;
                    }

                    if (_walkAnimation != null) break;
                }
            }

            if (_defaultClip == null) // Fallback animations for 'idle'
            {
                foreach (AnimationState animationState in ObjectAnimations)
                {
                    if (animationState.name.ToLower().Contains(IDLE_ANIMATION_NAME_3)) //Fallback Animations Step.
                    {
                        _defaultClip = animationState.clip;
                    }

                    if (_defaultClip != null) break;
                }
            }


            if (_defaultClip != null)
            {
                ObjectAnimations.clip = _defaultClip;
            }
        }
    }

    private bool IsArGroundMeshCheck()
    {
        return false;
    }
    /// <summary>
    /// Return true or false if the object is touching the ground. This check is empirical so it can mess with the inclination of the vertexes of the meshes.
    /// </summary>
    private bool IsGroundedCheck()
    {
        var ray = new Ray(transform.position, Vector3.down);
        return Physics.Raycast(ray, GROUND_CHECK_RADIUS, GroundLayers);
    }

    /// <summary>
    /// Primary method to resize the character controller in base to the model.
    /// </summary>
    private void ResizeCharacterController()
    {
        var bounds = this.gameObject.GetBounds();
        var yHeight = bounds.size.y / transform.localScale.x;

        _characterController.height = yHeight;

        var controllerCenter = _characterController.center;
        controllerCenter.y = yHeight * 0.5f;
        _characterController.center = controllerCenter;

        _characterController.stepOffset = yHeight / 5;
        _characterController.radius = Mathf.Max(bounds.size.x, bounds.size.z) / 2;
        _characterController.skinWidth = CHARACTER_CONTROLLER_SKIN_WIDTH;
    }

    /// <summary>
    /// Fix the relation between the Y axis located in the feet of the object with the speed of the model.
    /// </summary>
    public void ChangeCharacterSpeed()
    {
        _verticalVelocity = 0;
        var viableCalulationSpeed = _characterController.center.y * transform.localScale;
        moveSpeed = viableCalulationSpeed.y;
        
        if (MoveSpeedMultiplierOverride >= 0) moveSpeed *= MoveSpeedMultiplierOverride;
    }

    private void UnsubscribeFromObjectTouch()
    {
        if (ObjectModelFingerEdit != null)
        {
            ObjectModelFingerEdit.OnModelHasZoomed -= ObjectModelFingerEdit_OnModelHasZoomed;
        }
    }
    #region object animation control

    [Header("Settings")]
    [SerializeField] private bool controlOnTouch;
    public bool ControlOnTouch
    {
        get => controlOnTouch;
        set
        {
            if (touchTrigger != null)
            {
                touchTrigger.OneClickEvent -= TouchTrigger_OneClickEvent;
            }
            controlOnTouch = value;
            if (controlOnTouch)
            {
                touchTrigger = gameObject.GetOrAddComponent<TouchTrigger>();
                touchTrigger.OneClickEvent += TouchTrigger_OneClickEvent;
            }

        }
    }

    #endregion

    #region object touch

    [Header("FingerEdit")]
    private ControllableObjectModelFingerEdit objectModelFingerEdit;
    public ControllableObjectModelFingerEdit ObjectModelFingerEdit
    {
        get => objectModelFingerEdit;
        set
        {
            UnsubscribeFromObjectTouch();

            objectModelFingerEdit = value;
            if (objectModelFingerEdit != null)
                objectModelFingerEdit.OnModelHasZoomed += ObjectModelFingerEdit_OnModelHasZoomed;
        }
    }
    #endregion

    #region object management

    [Serializable]
    protected class ArFoundationMeshes
    {
        public MeshFilter Key;
        public MeshCollider Value;

        public ArFoundationMeshes() { }

        public ArFoundationMeshes(MeshFilter _key, MeshCollider _value)
        {
            Key = _key;
            Value = _value;
        }
    }
    #endregion

}
