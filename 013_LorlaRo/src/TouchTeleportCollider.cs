/*
 * Marks a teleport surface and fills its collider from the same GameObject when unset.
 */
using UnityEngine;

public class TouchTeleportCollider : MonoBehaviour
{
    public Collider collider;



    private void Awake()
    {
        if (collider == null)
        {
            collider = GetComponent<Collider>();
        }
    }
}
