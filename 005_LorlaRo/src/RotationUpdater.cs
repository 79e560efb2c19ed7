/*
 * In every LateUpdate this object is turned along the direction from transToLook, or from the
 * target toward fixedCenter. inverse flips that direction. onlyY keeps the direction horizontal.
 * With useAr, Start takes the AR camera as the target, and checkCameraInUpdate re-reads it each
 * frame. OnValidate runs the same step in the editor whenever a target is set.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class RotationUpdater : MonoBehaviour
{
    /// <summary>
    /// When look is off, or no target is set, the rotation is left unchanged.
    /// </summary>
    [Header("Look")]
    public bool look;
    public bool inverse;
    [Header("OnlyY")]
    public bool onlyY;


    /// <summary>
    /// The target whose position sets the direction. useAr replaces it with the AR camera.
    /// </summary>
    public Transform transToLook;
    /// <summary>
    /// Measures the direction from the target to fixedCenter instead of to this object.
    /// </summary>
    [Header("FixedCenter")]
    public bool useFixedCenterForOffset;
    public Transform fixedCenter;
    public bool feelCenterDirection;
    [Header("Copy")]
    public bool copy;

    [Header("Ar")]
    public bool useAr;
    public bool useOdino;
    public bool checkCameraInUpdate;

    protected void OnValidate()
    {
        if(transToLook!=null){
            // Previews the rotation in the editor as inspector values change.
            LateUpdate();
        }
    }

    protected void Start(){ 
        if(useAr){
            transToLook = ArBridge.ActualArCamera.transform;
        }else{
            if(useAr){
                Debug.LogError("No AR camera");
            }
        }
    }

    protected void LateUpdate()
    {
        if(checkCameraInUpdate){
            // Follows the AR camera when it is replaced while running.
            if(useAr && transToLook!= ArBridge.ActualArCamera.transform){
                transToLook = ArBridge.ActualArCamera.transform;
            }
        }

        if (look && transToLook!=null)
        {
            Vector3 relativePos;
            if (onlyY)
            {
                if (useFixedCenterForOffset)
                {
                    // Uses the target's position at the center's height, so the direction is
                    // level. For example, center (0,2,0) and target (3,5,4) give (-3,0,-4) and dir
                    // (-0.6,0,-0.8).
                    relativePos = fixedCenter.position - new Vector3(transToLook.position.x, fixedCenter.position.y, transToLook.position.z);
                    Vector3 dir = relativePos.normalized;
                    if (inverse)
                    {
                        dir *= -1;
                    }
                    // fixedCenter.up serves as the up vector, so the result follows the center's
                    // tilt.
                    transform.rotation= Quaternion.LookRotation(dir, fixedCenter.up);
                }
                else
                {
                    // Without inverse, forward points from the target toward this object, that is,
                    // away from the target.
                    relativePos = transform.position - transToLook.position;
                    Vector3 dir = relativePos.normalized;
                    Vector3 up=Vector3.up;                   
                    if (inverse)
                    {
                        dir *=-1f;
                    }                    
                    // Removes the vertical part so only yaw changes. For example, dir (0.6,0.8,0)
                    // becomes (0.6,0,0), and after normalizing (1,0,0).
                    relativePos=Vector3.ProjectOnPlane(dir, up);
                   
					Vector3 dirPlane=relativePos.normalized;

                    // Skips the update when the target is straight above or below, since the
                    // projection is then zero, or when the x scale is zero.
                    if (transform.localScale.x!=0 &&
                        dirPlane!=Vector3.zero
                    )
                    {
                        transform.rotation = Quaternion.LookRotation(dirPlane, up);
                    }
                }
            }
            else
            {
                if (useFixedCenterForOffset)
                {
                    // Same as the level case, but keeps the target's height, so the direction can
                    // tilt.
                    relativePos = fixedCenter.position - new Vector3(transToLook.position.x, transToLook.position.y, transToLook.position.z);
					Vector3 dir = relativePos.normalized;
                    if (inverse)
                    {
                        dir *= -1;
                    }
                    transform.rotation = Quaternion.LookRotation(dir, fixedCenter.up);
                }
                else
                {
                    relativePos = transform.position - transToLook.position;
                    Vector3 dir = relativePos.normalized;
                    if (inverse)
                    {
                        dir *= -1;
                    }
                    // Uses the default world up.
                    transform.rotation = Quaternion.LookRotation(dir);
                }
            }
        }
        else if (copy)
        {
            //Override
        }
    }
}
