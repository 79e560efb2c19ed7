/*
 * Each frame rotates by direction × speed × frame time in space, with no switch to pause it.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SimpleRotator : MonoBehaviour
{
    public Vector3 direction = Vector3.zero;
    public float speed;
    public Space space;

    void Update()
    {
        transform.Rotate(direction * Time.deltaTime * speed,space);
    }
}
