/*
 * Marker listener that moves its object back to a stored position when the marker is lost and does
 * nothing when it is found. The update checkbox captures the current world and local positions in
 * the editor, and useLocal chooses which one is restored.
 */
using UnityEngine;

public class ResetPositionOnMarkerLost : MarkerListener
{
    [Header("Default")]
    public Vector3 defaultPos;
    public Vector3 defaultLocalPos;

    public bool useLocal;

    [Space(5)]
    public bool update;

    private void OnValidate()
    {
        base.OnValidate();

        if (update)
        {
            defaultPos = transform.position;
            defaultLocalPos = transform.localPosition;
            update = false;
        }
    }

    protected override void OnMarkerFound()
    {
    }

    protected override void OnMarkerLost()
    {
        if (useLocal)
            transform.localPosition = defaultLocalPos;
        else
            transform.position = defaultPos;
    }
}
