/*
 * Moves this object in LateUpdate, after other updates, to the target's position plus offset,
 * optionally pinning height and copying rotation; the empty virtual hooks exist for subclasses.
 */
using UnityEngine;

public class OverFollowATarget : MonoBehaviour
{
    [Header("FollowATarget")]
    public Transform target;
    public Vector3 offset = new Vector3(0, 0, 0);

    [Header("Height")]
    public bool useFixedHeight = false;
    public float fixedHeight = 0;

    [Header("Rot")]
    public bool copyRot = false;
    public bool copyOnlyYRot = true;

    protected virtual void Awake()
    {

    }

    protected virtual void OnDestroy()
    {

    }

    protected virtual void Start()
    {

    }


    protected void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
            if (useFixedHeight)
            {
                // Overrides only Y, so offset.y is ignored when a fixed height is used.
                transform.position = new Vector3(transform.position.x, fixedHeight, transform.position.z);
            }

            if (copyRot)
            {
                // Yaw-only mode flattens the target's forward onto the horizontal plane, so pitch
                // and roll are dropped.
                if(!copyOnlyYRot)
                    transform.rotation = target.rotation;
                else
                    transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(target.forward, Vector3.up));
            }
        }

    }
}
