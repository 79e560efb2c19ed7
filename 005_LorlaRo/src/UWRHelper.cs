using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Runs one web request as a coroutine and keeps it, so its state and answer can be read while it
/// runs and after it ends. The handler type picks the download handler; a set filePathWhereSave
/// writes the answer to that file, and a set filePathToUpload sends that file as the body.
/// </summary>
public class UWRHelper
{
    /// <summary>
    /// When set, the answer is written to this file instead of kept in memory.
    /// </summary>
    public string filePathWhereSave;

    /// <summary>
    /// When set, the content of this file is sent as the request body.
    /// </summary>
    public string filePathToUpload;

    protected UnityWebRequest request;
    protected UnityWebRequestAsyncOperation asyncOperation;

    #region Status

    public UnityWebRequest Request => request;

    public UnityWebRequestAsyncOperation AsyncOperation => asyncOperation;

    public bool IsRequestNotNull => request != null;

    public bool IsRequestDone => request != null && request.isDone;

    /// <summary>
    /// True while there is no request or the request has no error.
    /// </summary>
    public bool IsRequestErrorNull => request == null || string.IsNullOrEmpty(request.error);

    public bool IsRequestErrorNotNull => !IsRequestErrorNull;

    public string RequestError => request != null ? request.error : null;

    /// <summary>
    /// The answer as text; null without a request, or when the answer went to a file.
    /// </summary>
    public string RequestDownloadedText => request != null && request.downloadHandler != null ? request.downloadHandler.text : null;

    public byte[] RequestDownloadedData => request != null && request.downloadHandler != null ? request.downloadHandler.data : null;

    public float DownloadProgress => request != null ? request.downloadProgress : 0;

    public float UploadProgress => request != null ? request.uploadProgress : 0;

    public ulong DownloadedBytes => request != null ? request.downloadedBytes : 0;

    public ulong UploadedBytes => request != null ? request.uploadedBytes : 0;

    public long ResponseCode => request != null ? request.responseCode : 0;

    public Dictionary<string, string> GetResponseHeaders()
    {
        return request != null ? request.GetResponseHeaders() : null;
    }

    public string GetResponseHeader(string name)
    {
        return request != null ? request.GetResponseHeader(name) : null;
    }

    #endregion

    /// <summary>
    /// Stops a running request; a finished one keeps its answer and error.
    /// </summary>
    public void Abort()
    {
        if (request != null)
        {
            request.Abort();
        }
    }

    /// <summary>
    /// Appends the fields to the url as a query, e.g. ("http://a/b", [k=v, x=y]) gives "http://a/b?k=v&amp;x=y".
    /// </summary>
    public static string GetUrlGet(string url, List<FormField> formFields)
    {
        if (formFields == null || formFields.Count == 0)
        {
            return url;
        }

        StringBuilder query = new StringBuilder(url);
        query.Append(url.Contains("?") ? "&" : "?");

        for (int index = 0; index < formFields.Count; index++)
        {
            if (index > 0)
            {
                query.Append("&");
            }

            query.Append(UnityWebRequest.EscapeURL(formFields[index].fieldKey));
            query.Append("=");
            query.Append(UnityWebRequest.EscapeURL(formFields[index].field ?? ""));
        }

        return query.ToString();
    }

    #region Requests

    public virtual IEnumerator WaitForRequestGet(string url, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = UnityWebRequest.Get(url);
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    public IEnumerator WaitForRequestGet(string url, List<FormField> formFields, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = UnityWebRequest.Get(GetUrlGet(url, formFields));
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    /// <summary>
    /// Sends the fields as a form; a field marked isData goes as a file part with its name and mime type.
    /// </summary>
    public IEnumerator WaitForRequestPost(string url, List<FormField> formFields, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        WWWForm form = new WWWForm();

        if (formFields != null)
        {
            foreach (FormField formField in formFields)
            {
                if (formField.isData)
                {
                    form.AddBinaryData(formField.fieldKey, formField.data, formField.fileName, formField.mimeType);
                }
                else
                {
                    form.AddField(formField.fieldKey, formField.field);
                }
            }
        }

        request = UnityWebRequest.Post(url, form);
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    /// <summary>
    /// Sends the bytes as a JSON body (a header may set another content type).
    /// </summary>
    public IEnumerator WaitForRequestPost(string url, byte[] body, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
        request.SetRequestHeader("Content-Type", "application/json");
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    public IEnumerator WaitForRequestPost(string url, List<IMultipartFormSection> multipartFormSections, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = UnityWebRequest.Post(url, multipartFormSections);
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    public IEnumerator WaitForRequestPut(string url, byte[] body, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = UnityWebRequest.Put(url, body);
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    public IEnumerator WaitForRequestDelete(string url, WebCommunicationHandlerType webCommunicationHandlerType = WebCommunicationHandlerType.None, List<UWRHeaderField> headers = null, bool needProgress = false)
    {
        request = UnityWebRequest.Delete(url);
        return Send(webCommunicationHandlerType, headers, needProgress);
    }

    #endregion

    /// <summary>
    /// Sets the handlers and headers of the built request and sends it at once, so the request is
    /// readable as soon as a WaitForRequest method is called; the returned routine waits for its end.
    /// </summary>
    protected IEnumerator Send(WebCommunicationHandlerType webCommunicationHandlerType, List<UWRHeaderField> headers, bool needProgress)
    {
        SetHandlers(webCommunicationHandlerType);

        if (headers != null)
        {
            foreach (UWRHeaderField header in headers)
            {
                request.SetRequestHeader(header.fieldKey, header.field);
            }
        }

        asyncOperation = request.SendWebRequest();
        return WaitEnd(needProgress);
    }

    IEnumerator WaitEnd(bool needProgress)
    {
        // Waiting frame by frame lets the progress be read every frame.
        if (needProgress)
        {
            while (!asyncOperation.isDone)
            {
                yield return null;
            }
        }
        else
        {
            yield return asyncOperation;
        }

        if (request.isNetworkError || request.isHttpError || request.error != null)
        {
            Debug.Log("UnityWebRequest ERROR : URL: " + request.url + " ERROR: " + request.error);
        }
    }

    void SetHandlers(WebCommunicationHandlerType webCommunicationHandlerType)
    {
        if (!string.IsNullOrEmpty(filePathToUpload))
        {
            request.uploadHandler = new UploadHandlerFile(filePathToUpload);
        }

        if (!string.IsNullOrEmpty(filePathWhereSave))
        {
            request.downloadHandler = new DownloadHandlerFile(filePathWhereSave);
            return;
        }

        switch (webCommunicationHandlerType)
        {
            case WebCommunicationHandlerType.Texture:
                request.downloadHandler = new DownloadHandlerTexture(true);
                break;
            case WebCommunicationHandlerType.AssetBundle:
                request.downloadHandler = new DownloadHandlerAssetBundle(request.url, 0);
                break;
            case WebCommunicationHandlerType.AudioClip:
                request.downloadHandler = new DownloadHandlerAudioClip(request.url, AudioType.UNKNOWN);
                break;
            default:
                request.downloadHandler = new DownloadHandlerBuffer();
                break;
        }
    }
}
