/*
 * Sizes a BoxCollider2D to the width and height of the RectTransform on the same object. It fits
 * in the editor on validation, once at Start when setOnOnStart is set (a frame later if waitAFrame
 * is set), on each OnEnable after Start has run, and every frame when setOnOnUpdate is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxCollider2DAutoFitter : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private BoxCollider2D boxCollider2D;
    [SerializeField]
    private RectTransform rectTransform;
    [Header("OnStart")]
    public bool setOnOnStart = false;
    public bool setOnOnEnableIfStart = false;
    public bool setOnOnUpdate = false;
    public bool waitAFrame = false;
    private bool started = false;

    private void OnValidate()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        rectTransform = GetComponent<RectTransform>();
        AutoFit();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so this flag skips that call and
        // fits only on later re-enables.
        if (started == true)
        {
            AutoFit();
        }
    }

    private IEnumerator Start()
    {
        started = true;
        if (setOnOnStart == true)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
            rectTransform = GetComponent<RectTransform>();
            if (waitAFrame == true)
            {
                // yield return 0 waits one frame, so the rect size is read a frame later than
                // Start.
                yield return 0;
            }
            AutoFit();
        }
    }

    private void Update()
    {
        if (setOnOnUpdate == true)
        {
            boxCollider2D.size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
        }
    }

    private void AutoFit()
    {
        boxCollider2D.size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
    }
}
