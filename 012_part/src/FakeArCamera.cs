/*
 * Simulates an AR camera without a device. While its status is MouseLooking, it turns the
 * transform with mouse input: yaw and pitch are kept as two separate target rotations and combined
 * each LateUpdate. Pitch can be clamped between MinimumX and MaximumX, and the result is either
 * applied directly or eased in with Slerp. Every LateUpdate, looking or not, raises
 * ArCameraPoseUpdated with the LateUpdate type, which FakeArManager relays as its own pose event.
 */
using UnityEngine;

public class FakeArCamera : MonoBehaviour
{
    [Header("Utils")]
    public FakeArCameraPivot fakeArCameraPivot;

    [Header("Mouse Look")]
    [SerializeField]
    protected FakeArCameraStatus _fakeArCameraStatus;

    [SerializeField] protected float XSensitivity = 2f;
    [SerializeField] protected float YSensitivity = 2f;
    [SerializeField] protected bool clampVerticalRotation = true;
    protected float MinimumX = -90F;
    protected float MaximumX = 90F;
    [SerializeField] protected bool smooth;
    [SerializeField] protected float smoothTime = 5f;

    public FakeArCameraStatus FakeArCameraStatus { get => _fakeArCameraStatus; set => _fakeArCameraStatus = value; }

    public event System.Action<ARUpdatePoseType> ArCameraPoseUpdated = q => { };

    private Quaternion m_CameraTargetRot;
    private Quaternion m_CameraParentTargetRot;

    private void Awake()
    {
        FakeArSystem.SessionStatusChanged += OnFakeArSessionStatusChanged;
    }

    private void OnDestroy()
    {
        FakeArSystem.SessionStatusChanged -= OnFakeArSessionStatusChanged;
    }

    private void Start()
    {
        // Splits the starting orientation into a pitch/roll part and a yaw part, so mouse input
        // builds on the authored rotation instead of resetting it.
        m_CameraTargetRot = Quaternion.Euler(transform.localEulerAngles.x, 0f, transform.localEulerAngles.z);
        m_CameraParentTargetRot = Quaternion.Euler(0f, transform.localEulerAngles.y, 0f);
    }

    private void LateUpdate()
    {
        if (FakeArCameraStatus == FakeArCameraStatus.MouseLooking)
        {
            float xRot = Input.GetAxis("Mouse X") * XSensitivity;
            float yRot = Input.GetAxis("Mouse Y") * YSensitivity;

            m_CameraParentTargetRot *= Quaternion.Euler(0f, xRot, 0f);
            m_CameraTargetRot *= Quaternion.Euler(-yRot, 0f, 0f);

            Quaternion targetRot = m_CameraParentTargetRot * m_CameraTargetRot;

            if (clampVerticalRotation)
            {
                m_CameraTargetRot = ClampRotationAroundXAxis(m_CameraTargetRot);
            }

            if (smooth)
            {
                // smoothTime * deltaTime is the fraction of the remaining turn applied per frame;
                // for example, 5 * 0.016 = 0.08.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRot, smoothTime * Time.deltaTime);
            }
            else
            {
                transform.localRotation = targetRot;
            }
        }

        ArCameraPoseUpdated(ARUpdatePoseType.LateUpdate);
    }

    protected void OnFakeArSessionStatusChanged(ARSessionStatus arSessionStatus)
    {
    }

    protected Quaternion ClampRotationAroundXAxis(Quaternion q)
    {
        // Dividing by w turns x into tan of half the X angle, which Atan turns back into degrees.
        // For example, x = 0.5 gives 2 * atan(0.5) ≈ 53.1 degrees, and the clamped angle is
        // converted back the same way. This assumes w is not zero, that is, the pitch is not 180
        // degrees.
        q.x /= q.w;
        q.y /= q.w;
        q.z /= q.w;
        q.w = 1.0f;

        float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);

        angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);

        q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

        return q;
    }
}
