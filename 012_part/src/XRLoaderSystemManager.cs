/*
 * Keeps one persistent XR loader instance, the chosen XRType and a Loaded/NotLoaded status.
 * LoadXRType only logs and invokes its callback before returning, so callers continue
 * synchronously.
 */
using UnityEngine;
using System.Collections;
using LorlaRo.Core;
using System;

public class XRLoaderSystemManager : MonoBehaviour
{
    public static XRLoaderSystemManager main;
    [Header("Type")]
    [SerializeField]
    XRType _xrType;
    public XRType XRType
    {
        get
        {
            return _xrType;
        }
        set
        {
            _xrType = value;
        }
    }

    [Header("Device")]
    [SerializeField]
    XRDeviceLoadStatus _loadStatus;
    public XRDeviceLoadStatus LoadStatus
    {
        get
        {
            return _loadStatus;
        }
        private set
        {
            _loadStatus = value;
        }
    }
    Coroutine loadDeviceCoroutine;

    void Awake()
    {
        // The first instance becomes main and is moved to the scene root, because
        // DontDestroyOnLoad keeps only root objects; any later copy destroys its own GameObject.
        if (main == null)
        {
            main = this;
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
    }

    public void LoadXRType(XRType xrType, Action Callback)
    {
        Debug.Log("Loading XR Type: " + xrType.ToString());

        if (Callback != null)
        {
            Callback();
        }
    }

    public void StartLoadedXRType()
    {
        // Moves only from NotLoaded to Loaded here, and back in StopLoadedXRType; any other status
        // is left unchanged.
        if (LoadStatus == XRDeviceLoadStatus.NotLoaded)
        {
            LoadStatus = XRDeviceLoadStatus.Loaded;
        }
    }
    public void StopLoadedXRType()
    {
        if (LoadStatus == XRDeviceLoadStatus.Loaded)
        {
            LoadStatus = XRDeviceLoadStatus.NotLoaded;
        }
    }

    IEnumerator SwitchXR(XRType xrType, Action callback)
    {
        // Logs an error and stops in the editor; elsewhere it waits one frame, marks the status
        // Loaded and invokes the callback.
        if (Application.isEditor)
        {
            Debug.LogError("IMPOSSIBILE");
            yield break;
        }
        yield return null;
        LoadStatus = XRDeviceLoadStatus.Loaded;

        if (callback != null)
        {
            callback();
        }
    }
}
