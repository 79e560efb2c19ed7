/*
 * Each frame orbits this object around center's position about axis, at speed degrees per second.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class OrbitRotator : MonoBehaviour
{
    public Vector3 axis = Vector3.up;   
    public Transform center;
    public float speed;

    void Update()
    {
        transform.RotateAround(center.transform.position, axis , Time.deltaTime * speed);
    }
}
