/*
 * Turns touch gestures into AR camera motion: a one-finger drag pans the camera horizontally, and
 * a two-finger twist yaws it. Handlers attach to TouchManager's static events in OnEnable and
 * detach in OnDisable. Enter and exit events set currTouchPhase. The per-frame handlers act only
 * when the phase matches their gesture or is None, so one-finger moves do not pan during a
 * two-finger rotation.
 */
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.Profiling;

public class SelderexExperiencePlayerMovement : MonoBehaviour {
    enum TouchPhase
    {
        None,
        PanXY,
        Rotation
    }
    [Header("Pan")] [SerializeField] float panSpeed = .5f;
    [SerializeField] float panMagnitudeThreshold = .9f;
    private TouchPhase currTouchPhase = TouchPhase.None;
    [Header("Rotation")] [SerializeField] protected float rotationSpeed = .5f;
    [SerializeField] protected float rotationThreshold = .7f;
    [SerializeField] float distanceLimit = 20f;
    [Header("Limit Reference")] public Vector3 limitReferencePosition;

    private void OnEnable()
    {
        TouchManager.OneTouchEnter += TouchManager_OneTouchEnter;
        TouchManager.OneTouchExit += TouchManager_OneTouchExit;
        TouchManager.OneTouchInNotOverUI += TouchManager_OneTouchInNotOverUI;
        TouchManager.TwoTouchesEnterNotOverUI += TouchManager_TwoTouchesEnterNotOverUI;
        TouchManager.TwoTouchesExit += TouchManager_TwoTouchesExit;
        TouchManager.TwoTouchesInNotOverUI += TouchManager_TwoTouchesInNotOverUI;
    }

    
    private void OnDisable()
    {
        TouchManager.OneTouchEnter -= TouchManager_OneTouchEnter;
        TouchManager.OneTouchExit -= TouchManager_OneTouchExit;
        TouchManager.OneTouchInNotOverUI -= TouchManager_OneTouchInNotOverUI;
        TouchManager.TwoTouchesEnterNotOverUI -= TouchManager_TwoTouchesEnterNotOverUI;
        TouchManager.TwoTouchesExit -= TouchManager_TwoTouchesExit;
        TouchManager.TwoTouchesInNotOverUI -= TouchManager_TwoTouchesInNotOverUI;
    }

    private void TouchManager_OneTouchEnter(Vector2 new0)
    {
        currTouchPhase = TouchPhase.PanXY;
    }

    private void TouchManager_OneTouchExit(Vector2 old0)
    {
        currTouchPhase = TouchPhase.None;
    }

    private void TouchManager_OneTouchInNotOverUI(Vector2 old0, Vector2 new0)
    {
        if (currTouchPhase == TouchPhase.None || currTouchPhase == TouchPhase.PanXY)
        {
            ApplyPan_XZ(old0, new0);
        }       
    }

    private void TouchManager_TwoTouchesEnterNotOverUI(Vector2 new0, Vector2 new1)
    {
        currTouchPhase = TouchPhase.Rotation;
    }

    private void TouchManager_TwoTouchesExit(Vector2 old0, Vector2 old1)
    {
        currTouchPhase = TouchPhase.None;
    }

    private void TouchManager_TwoTouchesInNotOverUI(Vector2 old0, Vector2 old1, Vector2 new0, Vector2 new1)
    {
        if (currTouchPhase == TouchPhase.None || currTouchPhase == TouchPhase.Rotation)
        {
            ApplyRotation(old0, old1, new0, new1);
        }      
    }

    private bool ApplyPan_XZ(Vector2 old0, Vector2 new0)
    {
        // Old minus new, so the camera moves opposite to the finger's drag.
        Vector2 dif0 = (old0-new0);
       
        Vector3 dif0_3D = new Vector3(dif0.x, 0, dif0.y);
        // Drags whose squared length is under panMagnitudeThreshold are ignored; 0.9 means a
        // length under about 0.95.
        if (dif0_3D.sqrMagnitude < panMagnitudeThreshold) return false;
     
        // Touch x maps to the camera's right and touch y to its forward; y is then zeroed so
        // panning stays horizontal.
        Vector3 dirRight = ArManager.main.ArCamera.transform.right * dif0.x;
        Vector3 dirFwd = ArManager.main.ArCamera.transform.forward * dif0.y;

        Vector3 movementInput0 = dirRight + dirFwd;
        movementInput0.y = 0;
       
        Vector3 dstPosition = ArManager.main.ArCamera.transform.position + panSpeed * Time.deltaTime * movementInput0; 

        
        
        // A step that would end distanceLimit or farther from limitReferencePosition is dropped
        // rather than clamped, yet the method still returns true.
        if ((dstPosition - limitReferencePosition).magnitude < distanceLimit)
        {
            if (SingletonOver<AppSettingManager>.Main.AvatarMovementVersion==AvatarMovementVersion.v1)
            {
                ArCameraSpaceManager.main.SetArCameraPlanePos(dstPosition, true);
            }
            else
            {
                ArCameraSpaceManager.main.SetArCameraPlanePos(dstPosition, true);
            }
        }

        return true;
    }

    /// <summary>
    /// Measures how far the line between the two fingers turned since the last update.
    /// </summary>
    private bool ApplyRotation(Vector2 old0, Vector2 old1, Vector2 new0, Vector2 new1)
    {
        Vector2 dif0 = (old1 - old0);
        Vector2 dif1 = (new1 - new0);
        var angle = Vector2.Angle(dif0, dif1);

        // Vector2.Angle is unsigned and in degrees; changes under rotationThreshold are ignored.
        if (angle < rotationThreshold) return false;

        // The Vector2s widen to Vector3 with z 0, so the sign of the cross product's z gives the
        // turn direction. For example, a 10 degree counterclockwise turn gives angle -10, and with
        // rotationSpeed 0.5 and deltaTime 0.02 the y component becomes 0.1.
        if (Vector3.Cross(dif0, dif1).z > 0) angle = -angle;
        // The movement-version setting decides which manager receives the rotation.
        if (SingletonOver<AppSettingManager>.Main.AvatarMovementVersion==AvatarMovementVersion.v1)
        {
            ArCameraSpaceManager.main.AddGlobalCameraRot(new Quaternion(0, -angle * rotationSpeed * Time.deltaTime, 0, 1));        
        }
        else
        {
            OverInputAndControllerManager.main.AddGlobalCameraRot(new Quaternion(0, -angle * rotationSpeed * Time.deltaTime, 0, 1)); 
        }
        

        return true;
    }
}
