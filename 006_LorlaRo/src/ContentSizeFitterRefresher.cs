/*
 * Forces a ContentSizeFitter to re-run by disabling it, waiting a number of frames or seconds set
 * by type and value, then enabling it again. The cycle runs at Start and on every later OnEnable,
 * and any pending cycle is stopped first. Disabling the object also stops a pending cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContentSizeFitterRefresher : MonoBehaviour
{
    public ContentSizeFitter contentSizeFitter;

    public Type type = Type.Frames;
    public float value;

    private Coroutine waitAndRefresh;
    private bool started = false;

    private void OnValidate()
    {
        if(contentSizeFitter == null)
        {
            contentSizeFitter = GetComponent<ContentSizeFitter>();
        }
    }

    private void OnDisable()
    {
        if (waitAndRefresh != null)
        {
            StopCoroutine(waitAndRefresh);
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so this flag leaves that first cycle
        // to Start.
        if (started == true)
        {
            if (waitAndRefresh != null)
            {
                StopCoroutine(waitAndRefresh);
            }
            waitAndRefresh = StartCoroutine(WaitAndRefresh());
        }
    }

    void Start()
    {
        if (waitAndRefresh != null)
        {
            StopCoroutine(waitAndRefresh);
        }
        waitAndRefresh = StartCoroutine(WaitAndRefresh());
        started = true;
    }

    IEnumerator WaitAndRefresh()
    {
        contentSizeFitter.enabled = false;
        if (type == Type.Frames)
        {
            // value is a float, so a value of 2.5 loops for i = 0, 1 and 2 and waits 3 frames.
            for (int i = 0; i < value; i++)
            {
                yield return null;
            }
        }
        else if (type == Type.Time && value != 0)
        {
            yield return new WaitForSeconds(value);
        }
        contentSizeFitter.enabled = true;
    }

    public enum Type
    {
        Frames,
        Time
    }
}
