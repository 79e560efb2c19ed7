/*
 * Drives a gyroscope-only AR camera. LateUpdate applies the device attitude from GyroscopeManager
 * unless the tracking type is XR, optionally smooths it, and raises ArCameraPoseUpdated. The
 * device camera feed is shown through a WebCamTexture on a RawImage and, optionally, on a quad
 * material. Session status changes from OnlyGyroArSystem and changes to ShowBackgound both go
 * through InitOrStopCamera. It restarts the feed on Started and stops it on Paused, on Stoped, or
 * when the background is hidden. Update keeps the image rotated, sized to the feed's aspect ratio
 * and flipped for mirrored video.
 */
using LorlaRo.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class OnlyGyroArCamera : MonoBehaviour
{

    /// <summary>
    /// Starts with an empty handler, so LateUpdate raises it without a null check.
    /// </summary>
    public event Action<ARUpdatePoseType> ArCameraPoseUpdated = (q) => { };
    #region TRACKING_TYPE

    [Header("Tracking Type")]
    public OnlyGyroArCameraTrackingType trackingType = OnlyGyroArCameraTrackingType.XR;
    public enum OnlyGyroArCameraTrackingType
    {
        XR,
        Unity
    }
    #endregion
    #region CAMERA_BACKGROUND

    #region WEBCAM_TEXTURE

    [Header("WebCamTexture")]
    [SerializeField]
    private bool showBackgound = false;
    public bool ShowBackgound
    {
        get
        {
            return showBackgound;
        }
        set
        {
            // Setting the same value returns early, so the feed is not restarted for nothing.
            if(showBackgound == value)
            {
                return;
            }
            showBackgound = value;
            OnShowBackgroundChanged();
        }
    }
    public RawImage rawImage;
    public RectTransform canvasRectTrans;
    public RectTransform rawImageRectTrans;
    protected WebCamTexture webCamTexture;
    public RectTransform quadTrans;
    public Material quadMaterial;
    #endregion

    #region QUAD_RENDER

    [Header("Quad")]
    public bool useQuad = true;
      #endregion
    #endregion
    #region SMOOTH

    [Header("Smooth")]
    public bool smoothRot = false;
    public float smoothSpeed = 1;
    /// <summary>
    /// The previous smoothed rotation, which LateUpdate interpolates from.
    /// </summary>
    protected Quaternion lastRot;
    #endregion
    #region OS

    [Header("Andorid")]
    public Vector3 androidParentRotation = new Vector3(0,0,90);
    public bool androidInvert = true;

    [Header("Ios")]
    public Vector3 iosParentRotation = new Vector3(0, 0, 90);
    public bool iosInvert = true;

    #endregion
    [Header("Utils")]
    //Set on gyro arCameraSpace with reference on arCamerSpaceManager
    public ArGyroCameraPivot arGyroCameraPivot;
    //parent of arGyroCameraPivot
    public Transform arGyroCameraParent;

    #region UNITY_METHOD

    private void Awake()
    {
        OnlyGyroArSystem.SessionStatusChanged += OnOnlyGyroArSystemChanged;
        OnlyGyroArSystem.PermissionUpdated += OnPermissionUpdated;
    }
    private void OnDestroy()
    {
        // Resets the quad colour, which InitWebCam and StopWebCam switch between white and black.
        quadMaterial.color = Color.white;
        if (webCamTexture != null)
        {
            webCamTexture.Stop();
        }
        OnlyGyroArSystem.SessionStatusChanged -= OnOnlyGyroArSystemChanged;
        OnlyGyroArSystem.PermissionUpdated -= OnPermissionUpdated;
    }

    void Start()
    {
        // Seeds the smoothing with the starting pose, so the first Slerp does not start from the
        // struct's default value.
        lastRot = transform.localRotation;


        if (trackingType == OnlyGyroArCameraTrackingType.Unity)
        {
           // Only the Unity tracking type reads GyroscopeManager in LateUpdate, so only it turns
           // the gyroscope on here.
           GyroscopeManager.main.Activate();
        }

        // A square sized to the canvas height, kept until Update can size it from the feed's
        // aspect ratio.
        rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasRectTrans.rect.height);
        rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, canvasRectTrans.rect.height);

        if (useQuad)
        {
            quadTrans.localScale = new Vector3(rawImageRectTrans.rect.width, rawImageRectTrans.rect.height, 1);
        }
    }


    void Update()
    {
        if(webCamTexture != null)
        {
            // Negated so the image is turned back against the feed's rotation, then wrapped; for
            // example, a reported 90 gives -90, which becomes 270.
            int rot = - webCamTexture.videoRotationAngle;
            while (rot < 0)
                rot = rot + 360;
            while (rot > 360)
                rot = rot - 360;
            // Width over height; for example, 1280 by 720 gives about 1.78.
            float camRatio = (float)webCamTexture.width / webCamTexture.height;

            // An upright or upside-down feed keeps the canvas height and takes its width from the
            // ratio. For example, a canvas height of 1080 and a ratio of 1.78 give about 1920 by
            // 1080.
            if (rot == 0 || rot == 180)
            {
                if (camRatio != 0)
                {
                    rawImageRectTrans.localEulerAngles = Vector3.forward * rot;
                    rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, canvasRectTrans.rect.height);
                    rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasRectTrans.rect.height * camRatio);

                
                    if (useQuad)
                    {
                        quadTrans.localEulerAngles = Vector3.forward * rot;
                        quadTrans.localScale = new Vector3(rawImageRectTrans.rect.width, rawImageRectTrans.rect.height, 1);

                    }
                }
            }
            else
            {
                
                // Any other angle, such as 90 or 270, lays the image sideways, so its height is
                // the canvas height divided by the ratio. For example, 1080 / 1.78 gives about
                // 1080 wide by 607 tall before rotation.
                rawImageRectTrans.localEulerAngles = Vector3.forward * rot;
                rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, canvasRectTrans.rect.height / camRatio);
                rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasRectTrans.rect.height);
                if (useQuad)
                {
                    quadTrans.localEulerAngles = Vector3.forward * rot;
                    quadTrans.localScale = new Vector3(rawImageRectTrans.rect.width, rawImageRectTrans.rect.height, 1);

                }
            }
            // Mirrored video is flipped vertically: the RawImage gets a y scale of -1 and the quad
            // a negative height.
            if (webCamTexture.videoVerticallyMirrored)
            {
                rawImageRectTrans.localScale = new Vector3(1,-1,1);
                if (useQuad)
                {
                    quadTrans.localScale = new Vector3(rawImageRectTrans.rect.width, -rawImageRectTrans.rect.height, 1);
                    return;
                }
            }
            else
            {
                rawImageRectTrans.localScale = Vector3.one;
                if (useQuad)
                {
                    quadTrans.localScale = new Vector3(rawImageRectTrans.rect.width, rawImageRectTrans.rect.height, 1);
                }
            }
        }
    }
    private void LateUpdate()
    {
      

        if (trackingType != OnlyGyroArCameraTrackingType.XR)
        {
            // With XR tracking the rotation already on the transform is kept, and only the
            // smoothing below applies.
            transform.localRotation = GyroscopeManager.main.ForwardUnityAttitude;
        }


        if (smoothRot)
        {
            // Moves from lastRot toward the new pose by smoothSpeed times the frame time. For
            // example, speed 1 at 60 fps covers about 1/60 of the way per frame; Slerp clamps a
            // factor of 1 or more to the target.
            transform.localRotation = Quaternion.Slerp(lastRot, transform.localRotation, smoothSpeed * Time.deltaTime);
            lastRot = transform.localRotation;
        }
        ArCameraPoseUpdated(ARUpdatePoseType.LateUpdate);
    }
    #endregion

    protected void OnShowBackgroundChanged()
    {
        if(OnlyGyroArSystem.main != null)
        {
            InitOrStopCamera(OnlyGyroArSystem.main.SessionStatus);
        }
    }
    public void InitWebCam()
    {
        // A hidden background turns the canvas off and the quad black, and the feed is not
        // started.
        if (!ShowBackgound)
        {
            canvasRectTrans.gameObject.SetActive(false);
            quadMaterial.color = Color.black;
            return;
        }
        else
        {
                // Resized only when the canvas is turned back on, using the same square size as
                // Start.
                if (!canvasRectTrans.gameObject.activeSelf )
                {
                    canvasRectTrans.gameObject.SetActive(true);
                    rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasRectTrans.rect.height);
                    rawImageRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, canvasRectTrans.rect.height);
                    if (useQuad)
                    {
                        quadTrans.localScale = new Vector3(rawImageRectTrans.rect.width, rawImageRectTrans.rect.height, 1);
                    }
                }
            quadMaterial.color = Color.white;

        }


        // The texture is created once and uses the first listed device if there is one.
        if (webCamTexture == null)
        {
            webCamTexture = new WebCamTexture();
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices.Length > 0)
            {
                webCamTexture.deviceName = devices[0].name;
            }
        }
        rawImage.texture = webCamTexture;

        if (useQuad)
        {
            quadMaterial.mainTexture = webCamTexture;
        }
        webCamTexture.Play();
    }
    public void StopWebCam()
    {
        if (webCamTexture != null)
        {
            webCamTexture.Stop();
            // Cleared so the next InitWebCam builds a new texture, which ReInitWebCam relies on.
            webCamTexture = null;
        }
        canvasRectTrans.gameObject.SetActive(false);
        quadMaterial.color = Color.black;

    }
    public void ReInitWebCam()
    {
        StopWebCam();
        InitWebCam();
    }

    protected void OnOnlyGyroArSystemChanged(ARSessionStatus arSessionStatus)
    {
        InitOrStopCamera(arSessionStatus);
    }

    private void InitOrStopCamera(ARSessionStatus arSessionStatus)
    {
        if (ShowBackgound)
        {

            // Started always rebuilds the texture through ReInitWebCam; statuses such as Starting
            // leave the feed as it is.
            if (arSessionStatus == ARSessionStatus.Started)
            {
                ReInitWebCam();
            }
            else if (arSessionStatus == ARSessionStatus.Stoped || arSessionStatus == ARSessionStatus.Paused)
            {
                StopWebCam();
            }
        }
        else
        {
            StopWebCam();
        }
    }
    protected void OnPermissionUpdated()
    {
    }
}
