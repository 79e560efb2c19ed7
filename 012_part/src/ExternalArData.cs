/*
 * Holds a default local position, rotation and scale for an AR element, captured in the editor.
 * Ticking one of the update flags in the Inspector makes OnValidate copy the current value from
 * arElement and clear the flag, so each flag acts as a one-shot button.
 */
using UnityEngine;

public class ExternalArData : MonoBehaviour
{
    [Header("Editor References")]
    public Transform arElement;

    [Header("Default Ar Data")]
    public Vector3 arDefaultLocalPos;

    [SerializeField] private bool updateArDefaultLocalPos = false;
    public Quaternion arDefaultLocalRot;
    [SerializeField] private bool updateArDefaultLocalRot = false;
    public Vector3 arDefaultScale = Vector3.one;
    [SerializeField] private bool updateArDefaultScale = false;

    [Space(5)]
    public bool useWorldScale;

    private void OnValidate()
    {
        if (updateArDefaultLocalPos)
        {
            arDefaultLocalPos = arElement.localPosition;
            updateArDefaultLocalPos = false;
        }

        if (updateArDefaultLocalRot)
        {
            arDefaultLocalRot = arElement.localRotation;
            updateArDefaultLocalRot = false;
        }

        if (updateArDefaultScale)
        {
            arDefaultScale = arElement.localScale;

            // With useWorldScale, the world (lossy) scale replaces the local scale just read.
            if (useWorldScale)
                arDefaultScale = arElement.lossyScale;

            updateArDefaultScale = false;
        }
    }
}
