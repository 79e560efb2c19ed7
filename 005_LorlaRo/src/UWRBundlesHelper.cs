/*
 * Downloads AssetBundles as coroutines, reusing the inherited request and asyncOperation fields,
 * so each call replaces the previous request. Each download builds a bundle request, sends it and
 * yields until it finishes, then logs and calls Abort on a network, HTTP or error-string failure.
 * The version and hash overloads let Unity's bundle cache decide whether to download again. Static
 * helpers wrap Unity's Caching API.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class UWRBundlesHelper : UWRHelper
{
    public override IEnumerator WaitForRequestGet(string url, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = UnityWebRequestAssetBundle.GetAssetBundle(url);
        if (headers != null)
        {
            foreach (var item in headers)
            {
                // Headers are set before SendWebRequest because Unity rejects header changes once
                // a request is sent.
                request.SetRequestHeader(item.fieldKey, item.field);
            }
        }
        asyncOperation = request.SendWebRequest();

        yield return asyncOperation;

        if (request.isNetworkError || request.isHttpError || request.error != null)
        {
            Debug.Log("UnityWebRequest ERROR : URL: " + request.url + " ERROR: " + request.error);
            Abort();
        }
    }


    public IEnumerator WaitForRequest(string url, uint version)
    {
        // The final 0 is the CRC, which turns the CRC check off; a cached bundle is reused only
        // when its stored version matches.
        request = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0);
        asyncOperation = request.SendWebRequest();

        yield return asyncOperation;

        if (request.isNetworkError || request.isHttpError || request.error != null)
        {
            Debug.Log("UnityWebRequest ERROR : URL: " + request.url + " ERROR: " + request.error);
            Abort();
        }
    }
    public IEnumerator WaitForRequest(string url, Hash128 hash)
    {
        // Like the version overload, but the cache entry is matched by Hash128.
        request = UnityWebRequestAssetBundle.GetAssetBundle(url, hash, 0);
        asyncOperation = request.SendWebRequest();

        yield return asyncOperation;

        if (request.isNetworkError || request.isHttpError || request.error != null)
        {
            Debug.Log("UnityWebRequest ERROR : URL: " + request.url + " ERROR: " + request.error);
            Abort();
        }
    }

    /// <summary>
    /// Hides the base form method and sends nothing, yielding one frame without touching request.
    /// </summary>
    public new IEnumerator WaitForRequest(string url, WWWForm form, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null)
    {
        Debug.Log("Not FORM for AssetBundles");
        yield return null;
    }

    #region Caching
    public static bool ClearAllCachedVersions(string assetBundleName)
    {
        return Caching.ClearAllCachedVersions(assetBundleName);
    }
    public static bool ClearCache()
    {
        return Caching.ClearCache();
    }
    #endregion
}

[Serializable]
public struct UWRHeaderField
{
    /// <summary>
    /// Header name for SetRequestHeader; field holds its value.
    /// </summary>
    public string fieldKey;
    public string field;
    public UWRHeaderField(string fieldKey, string field)
    {
        this.fieldKey = fieldKey;
        this.field = field;
    }
}
