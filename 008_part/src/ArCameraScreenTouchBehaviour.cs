/*
 * Turns a single-finger drag that starts outside the UI into a yaw rotation of the AR camera. The
 * handlers are subscribed to TouchManager events only while the component is enabled. When a touch
 * enters, the status is set to Rotating. Each held frame adds the elapsed time and passes the old
 * and new positions to RotateDragging. Lifting the finger clears the status and the temporary
 * lock. A press held past timeLongPressBlock without dragging blocks rotation until the finger
 * lifts.
 */
using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;

public class ArCameraScreenTouchBehaviour : MonoBehaviour
{
    public static ArCameraScreenTouchBehaviour main;

    [Header("Status")]
    [SerializeField] protected ArCameraScreenTouchStatus _arCameraScreenTouchStatus;
    public ArCameraScreenTouchStatus ArCameraScreenTouchStatus { get => _arCameraScreenTouchStatus; set => _arCameraScreenTouchStatus = value; }

    [Header("Rotate")]
    public bool rotateOnDrag;
    public float dragRotSpeed = 0.1f;
    private float dragRotX, dragRotY;
    [SerializeField] public bool invertX;
    public bool invertY;
    [SerializeField] public bool rotateOnDragLock;

    [Header("LongPress Lock")]
    [SerializeField] protected float timeLongPressBlock = 0.5f;
    protected float time = 0;

    protected void Awake()
    {
        main = this;
    }

    protected void OnEnable()
    {
        TouchManager.OneTouchExit += OnOneTouchExit;
        TouchManager.OneTouchEnterNotOverUI += OnOneTouchEnterNotOverUI;
        TouchManager.OneTouchInNotOverUI += OnOneTouchInNotOverUI;
    }

    protected void OnDisable()
    {
        TouchManager.OneTouchExit -= OnOneTouchExit;
        TouchManager.OneTouchEnterNotOverUI -= OnOneTouchEnterNotOverUI;
        TouchManager.OneTouchInNotOverUI -= OnOneTouchInNotOverUI;
    }

    protected void OnOneTouchExit(Vector2 odl)
    {
        time = 0;
        ArCameraScreenTouchStatus = ArCameraScreenTouchStatus.None;
        UnlockTempRotaton();
    }

    protected void OnOneTouchEnterNotOverUI(Vector2 new0)
    {
        // Rotation starts only when drag rotation is on and no long-press lock is held from an
        // earlier frame of this touch.
        if (rotateOnDrag && !rotateOnDragLock)
        {
            time = 0;
            ArCameraScreenTouchStatus = ArCameraScreenTouchStatus.Rotating;
        }
    }

    protected void OnOneTouchInNotOverUI(Vector2 odl, Vector2 new0)
    {
        if (rotateOnDrag && !rotateOnDragLock)
        {
            time += Time.deltaTime;
            // Once the lock is taken, the status becomes None, so the RotateDragging call below
            // does nothing this frame. rotateOnDragLock then skips every later frame until
            // OnOneTouchExit clears it.
            if (time > timeLongPressBlock && !TouchManager.main.HasDraggedAtLeastOnceHalfSensibility)
            {
                LockTempRotaton();
            }
            RotateDragging(odl, new0);
        }
    }

    /// <summary>
    /// Switches drag rotation off until UnlockRotaton is called. Unlocking does not set Rotating,
    /// so rotation resumes only with the next touch that enters.
    /// </summary>
    public void LockRotaton()
    {
        ArCameraScreenTouchStatus = ArCameraScreenTouchStatus.None;
        rotateOnDrag = false;
    }

    public void UnlockRotaton()
    {
        rotateOnDrag = true;
    }

    protected void LockTempRotaton()
    {
        ArCameraScreenTouchStatus = ArCameraScreenTouchStatus.None;
        rotateOnDragLock = true;
    }

    protected void UnlockTempRotaton()
    {
        rotateOnDragLock = false;
    }

    protected virtual void RotateDragging(Vector2 odl, Vector2 new0)
    {
        if (ArCameraScreenTouchStatus == ArCameraScreenTouchStatus.Rotating)
        {
            if (ArManager.main != null && ArManager.main.ArCamera != null)
            {
                // The pixel delta becomes degrees relative to screen size. For example, a 54 px
                // horizontal move on a 1080 px wide screen with dragRotSpeed 0.1 gives 54 * 1000 *
                // 0.1 / 1080 = 5 degrees.
                dragRotX = ((new0.x - odl.x) * 1000 * dragRotSpeed) / Screen.width;
                dragRotY = ((new0.y - odl.y) * 1000 * dragRotSpeed) / Screen.height;

                if (invertX)
                {
                    dragRotX *= -1;
                }

                if (invertY)
                {
                    dragRotY *= -1;
                }

                // Inversion is applied before the axis is chosen. LandscapeLeft uses the vertical
                // delta as yaw, LandscapeRight uses its negation, and every other orientation uses
                // the horizontal delta.
                float yawRotation = dragRotX;
                if (DeviceOrientationManager.main.ActualDeviceOrientation == DeviceOrientation.LandscapeLeft)
                {
                    yawRotation = dragRotY;
                }
                else if (DeviceOrientationManager.main.ActualDeviceOrientation == DeviceOrientation.LandscapeRight)
                {
                    yawRotation = -dragRotY;
                }

                // Movement version v1 rotates through ArCameraSpaceManager directly. Any other
                // version goes through OverInputAndControllerManager, which forwards to the same
                // call.
                if (SingletonOver<AppSettingManager>.Main.AvatarMovementVersion == AvatarMovementVersion.v1)
                {
                    ArCameraSpaceManager.main.AddGlobalCameraRot(Quaternion.Euler(0, yawRotation, 0));
                    return;
                }

                OverInputAndControllerManager.main.AddGlobalCameraRot(Quaternion.Euler(0, yawRotation, 0));
            }
        }
    }
}
