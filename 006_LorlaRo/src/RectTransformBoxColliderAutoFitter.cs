/*
 * Sizes a 3D BoxCollider to the RectTransform's width and height, with zDepth as its depth. It can
 * also shift the center by half the size so the box spans right and down from the object's origin.
 * In the editor, setting autoFit fits once on validation and clears the flag. At runtime it fits
 * at Start when setOnOnStart is set, then every LateUpdate when doOnUpdate is set; otherwise it
 * can remove itself at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class RectTransformBoxColliderAutoFitter : MonoBehaviour
{
    [Header("Editor")]
    public bool autoFit = true;

    [Header("References")]
    [SerializeField] private BoxCollider boxCollider;
    [SerializeField] private RectTransform rectTransform;

    [Header("Depth")]
    public float zDepth = 0.001f;
    [Header("Position")]
    [SerializeField] private bool setHalfSizeOffset;
    [Header("OnStart")]
    public bool setOnOnStart = false;
    public bool destroyIfNotSetOnOnStart = true;
    public bool destroyAfterFitOnce = false;
    public bool waitAFrame = false;
    [Header("OnUpdate")]
    public bool doOnUpdate = false;
    private bool started = false;

    private void OnValidate()
    {
        if (autoFit == true)
        {
            AutoFit();
            autoFit = false;
        }
    }

    private IEnumerator Start()
    {
        if (setOnOnStart == true)
        {
            if (waitAFrame == true)
            {
                yield return null;
            }
            boxCollider = GetComponent<BoxCollider>();
            rectTransform = GetComponent<RectTransform>();
            AutoFit();
            // started is set only on this path, so LateUpdate refits never run without
            // setOnOnStart.
            started = true;
        }
        else if (destroyIfNotSetOnOnStart == true)
        {
            Destroy(this);
        }
    }

    private void LateUpdate()
    {
        if (started == true && doOnUpdate == true)
        {
            AutoFit();
        }
    }

    public void AutoFit()
    {
        boxCollider.size = new Vector3(rectTransform.rect.width, rectTransform.rect.height, zDepth);
        if (setHalfSizeOffset == true)
        {
            boxCollider.center = new Vector3(rectTransform.rect.width / 2, -rectTransform.rect.height / 2, 0);
        }
        if (destroyAfterFitOnce == true)
        {
            // With destroyAfterFitOnce the component removes itself after its first fit, which
            // also ends any LateUpdate refits.
            Destroy(this);
        }
    }
}
