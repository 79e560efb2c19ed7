/*
 * While rotate is set, turns this object every frame by eulers × speed × frame time in space. For
 * example, eulers (0,1,0) with speed 90 gives 90 degrees per second about Y.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Rotator : MonoBehaviour
{
    public Vector3 eulers=Vector3.zero;
    public bool rotate = true;
    public float speed;
    public Space space;

    void Update()
    {
        if (rotate)
        {
            transform.Rotate(eulers * speed * Time.deltaTime, space);
        }
    }
}
