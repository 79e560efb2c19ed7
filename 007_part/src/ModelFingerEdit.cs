using System;
using LorlaRo.Common;
using UnityEngine;

/// <summary>
/// Edits a model with the fingers through TouchManager: one finger moves it on the ground plane
/// (relative to the camera's heading), two fingers turn it around the vertical axis and pinch to
/// scale it within minScale..maxScale of its starting scale.
/// </summary>
public class ModelFingerEdit : MonoBehaviour
{
    public event Action OnModelHasZoomed = () => { };

    [Header("Model")]
    [SerializeField] protected Transform model;
    [SerializeField] protected Camera editCamera;

    [Header("Move")]
    public bool canMove = true;
    /// <summary>
    /// Units moved by a drag as long as the screen height.
    /// </summary>
    public float moveSpeed = 1f;

    [Header("Rotate")]
    public bool canRotate = true;
    public float rotationSpeed = 1f;

    [Header("Zoom")]
    public bool canZoom = true;
    public float minScale = 0.2f;
    public float maxScale = 5f;
    protected Vector3 startScale;

    protected virtual void Start()
    {
        if (model == null)
        {
            model = transform;
        }
        startScale = model.localScale;
    }

    protected void OnEnable()
    {
        TouchManager.OneTouchInNotOverUI += OnOneTouchStay;
        TouchManager.TwoTouchesInNotOverUI += OnTwoTouchesStay;
    }

    protected void OnDisable()
    {
        TouchManager.OneTouchInNotOverUI -= OnOneTouchStay;
        TouchManager.TwoTouchesInNotOverUI -= OnTwoTouchesStay;
    }

    protected virtual void OnOneTouchStay(Vector2 old0, Vector2 new0)
    {
        if (!canMove || model == null)
        {
            return;
        }
        Vector2 dif = (new0 - old0) / Screen.height * moveSpeed;
        Vector3 right = Vector3.right;
        Vector3 forward = Vector3.forward;
        Camera cam = GetEditCamera();
        if (cam != null)
        {
            // Only the camera's heading counts, so the model stays on its ground plane.
            forward = Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up).normalized;
            right = Vector3.Cross(Vector3.up, forward);
        }
        model.position += right * dif.x + forward * dif.y;
    }

    protected virtual void OnTwoTouchesStay(Vector2 old0, Vector2 old1, Vector2 new0, Vector2 new1)
    {
        if (model == null)
        {
            return;
        }
        Vector2 oldDif = old1 - old0;
        Vector2 newDif = new1 - new0;
        if (canRotate)
        {
            float angle = Vector2.Angle(oldDif, newDif);
            // A counter-clockwise twist on screen turns the model to the left.
            if (Vector3.Cross(oldDif, newDif).z > 0)
            {
                angle = -angle;
            }
            model.Rotate(Vector3.up, angle * rotationSpeed, Space.World);
        }
        if (canZoom && oldDif.magnitude > 0)
        {
            float factor = Mathf.Clamp(model.localScale.x * newDif.magnitude / oldDif.magnitude / startScale.x, minScale, maxScale);
            Vector3 newScale = startScale * factor;
            if (newScale != model.localScale)
            {
                model.localScale = newScale;
                OnModelHasZoomed();
            }
        }
    }

    protected Camera GetEditCamera()
    {
        if (editCamera != null)
        {
            return editCamera;
        }
        if (TouchManager.main != null && TouchManager.main.Camera != null)
        {
            return TouchManager.main.Camera;
        }
        return Camera.main;
    }
}
