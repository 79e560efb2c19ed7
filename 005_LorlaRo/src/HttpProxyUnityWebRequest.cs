using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Builds a request description and runs it through UWRHelper rather than a UnityWebRequest.
/// </summary>
public class HttpProxyUnityWebRequest
{
    /// <summary>
    /// Creates a GET UnityWebRequest object intended for downloading web content with HTTP GET requests.
    /// </summary>
    /// <param name="url"> A string containing complete URL of the website with or without the HTTP ("http://" or "https://") prefix. If the HTTP prefix is missing, HTTP = default.<param name="url">
    /// <returns>
    /// The UnityWebRequest object that is ready to be sent.
    /// </returns>
    public static HttpProxyUnityWebRequest Get(string url)
    {
        HttpProxyUnityWebRequest unityWebRequest = new HttpProxyUnityWebRequest();
        unityWebRequest.uwrType = UWRType.GET;
        unityWebRequest.url = url;
        return unityWebRequest;
    }

    /// <summary>
    /// Creates a POST UnityWebRequest object intended for sending form data to a web server.
    /// </summary>
    /// <param name="url"> A string containing complete URL of the website with or without the HTTP ("http://" or "https://") prefix. If the HTTP prefix is missing, HTTP = default.
    /// <param name="form"> A Dictionary containing the keys and values of the form to send. The Dictionary will be converted into a list of FormField.
    /// <returns>
    /// The UnityWebRequest object that is ready to be sent.
    /// </returns>
    public static HttpProxyUnityWebRequest Post(string url, Dictionary<string, string> form)
    {
        HttpProxyUnityWebRequest unityWebRequest = new HttpProxyUnityWebRequest();
        unityWebRequest.uwrType = UWRType.POST;
        unityWebRequest.url = url;
        unityWebRequest.formFields = DictionaryToForm(form);

        return unityWebRequest;
    }

    /// <summary>
    /// Creates a POST UnityWebRequest object intended for sending form data to a web server.
    /// </summary>
    /// <param name="url"> A string containing complete URL of the website with or without the HTTP ("http://" or "https://") prefix. If the HTTP prefix is missing, HTTP = default.
    /// <param name="multipartFormSections"> A list of IMultipartFormSection containing MultipartFormDataSection and/or MultipartFormFileSection.
    /// <returns>
    /// The UnityWebRequest object that is ready to be sent.
    /// </returns>
    public static HttpProxyUnityWebRequest Post(string url, List<IMultipartFormSection> multipartFormSections)
    {
        HttpProxyUnityWebRequest unityWebRequest = new HttpProxyUnityWebRequest();
        unityWebRequest.uwrType = UWRType.POST;
        unityWebRequest.url = url;
        unityWebRequest.multipartFormSections = multipartFormSections;

        return unityWebRequest;
    }
    /// <summary>
    /// Creates a POST UnityWebRequest object intended for JSON POST REQUEST to a web server.
    /// </summary>
    /// <param name="url"> A string containing complete URL of the website with or without the HTTP ("http://" or "https://") prefix. If the HTTP prefix is missing, HTTP = default.
    /// <param name="postData"> The data to send, as the body in UTF-8.
    /// <returns>
    /// The UnityWebRequest object that is ready to be sent.
    /// </returns>
    public static HttpProxyUnityWebRequest Post(string url, string postData)
    {
        HttpProxyUnityWebRequest unityWebRequest = new HttpProxyUnityWebRequest();
        unityWebRequest.uwrType = UWRType.POST;
        unityWebRequest.url = url;

        unityWebRequest.uploadRawData = System.Text.Encoding.UTF8.GetBytes(postData);

        return unityWebRequest;
    }

    /// <summary>
    /// Creates a DELETE UnityWebRequest object
    /// </summary>
    /// <param name="url"> A string containing complete URL of the website with or without the HTTP ("http://" or "https://") prefix. If the HTTP prefix is missing, HTTP = default.<param name="url">
    /// <returns>
    /// The UnityWebRequest object that is ready to be sent.
    /// </returns>
    public static HttpProxyUnityWebRequest Delete(string url)
    {
        HttpProxyUnityWebRequest unityWebRequest = new HttpProxyUnityWebRequest();
        unityWebRequest.uwrType = UWRType.DELETE;
        unityWebRequest.url = url;
        return unityWebRequest;
    }

    /// <summary>
    /// Sets an HTTP request header for the request to a specified value.
    /// </summary>
    /// <param name="name"> A string containing the header to set. </param>
    /// <param name="value"> A string containing the value to set for the header.</param>
    public void SetRequestHeader(string name, string value)
    {
        // Headers are appended, so setting the same name twice sends it twice, and
        // GetRequestHeader returns the first one.
        headers.Add(new UWRHeaderField(name, value));
    }

    /// <summary>
    /// Asynchronously sends the web request. This is just a wrapper to execute SendWebRequestCoroutine.
    /// </summary>
    public void StartSendWebRequest()
    {
        // Runs on WebCommunicationManager.main, so that manager must exist before any request is
        // sent.
        WebCommunicationManager.main.StartCoroutine(SendWebRequestCoroutine());
    }

    /// <summary>
    /// The web request coroutine.
    /// </summary>
    public IEnumerator SendWebRequestCoroutine()
    {
        uwrH = new UWRHelper();
        UnityWebRequest temporaryRequest = new UnityWebRequest();
        switch (uwrType)
        {
            case UWRType.GET:
                yield return uwrH.WaitForRequestGet(url, WebCommunicationHandlerType.None, headers, false);
                break;

            case UWRType.POST:
            case UWRType.POSTCONBODYJSON:
                byte[] postData = uploadRawData;
                // Multipart sections take priority over form fields; when both lists are empty, the
                // raw upload data (possibly null) is sent as the body.
                if (multipartFormSections.Count > 0)
                {
                    yield return uwrH.WaitForRequestPost(url, multipartFormSections, WebCommunicationHandlerType.None, headers, false);
                }
                else if (formFields.Count > 0)
                {
                    yield return uwrH.WaitForRequestPost(url, formFields, WebCommunicationHandlerType.None, headers, false);
                }
                else
                {
                    yield return uwrH.WaitForRequestPost(url, postData, WebCommunicationHandlerType.None, headers, false);
                }

                break;

            case UWRType.DELETE:
                yield return uwrH.WaitForRequestDelete(url, WebCommunicationHandlerType.None, headers, false);
                break;

        }
    }
    /// <summary>
    /// Method to get server response headers
    /// </summary>
    public Dictionary<string, string> GetResponseHeaders()
    {
        // Before the request is sent uwrH is null, and this call throws.
        return uwrH.GetResponseHeaders();
    }
    /// <summary>
    /// Method for response header validation
    /// </summary>
    /// <param name="name"> A string containing the value to get header</param>
    public string GetResponseHeader(string name)
    {
        return uwrH.GetResponseHeader(name);
    }
    /// <summary>
    /// Method for request header validation
    /// </summary>
    /// <param name="name"> A string containing the value to get header</param>
    public string GetRequestHeader(string name)
    {
        if (headers.Count > 0)
            foreach (UWRHeaderField header in headers)
            {
                if (header.fieldKey == name)
                {
                    return header.field;
                }
            }
        return null;
    }
    /// <summary>
    /// Method for escape URL
    /// </summary>
    /// <param name="x"> The string to escape</param>
    public static string EscapeURL(string x)
    {
        return UnityWebRequest.EscapeURL(x);
    }

    /// <summary>
    /// Method to convert a Dictionary into a List of FormField.
    /// </summary>
    /// <param name="keyValuePairs"> Dictionary<string, string>
    /// <returns>
    /// List<FormField>
    /// </returns>
    public static List<FormField> DictionaryToForm(Dictionary<string, string> keyValuePairs)
    {
        List<FormField> forms = new List<FormField>();
        foreach (KeyValuePair<string, string> keyValuePair in keyValuePairs)
        {
            forms.Add(new FormField(keyValuePair.Key, keyValuePair.Value, false, null, null, null, null));
        }
        return forms;
    }
    /// <summary>
    /// Method to convert a Dictionary into a List of UWRHeaderField.
    /// </summary>
    /// <param name="keyValuePairs"> Dictionary<string, string>
    /// <returns>
    /// List<UWRHeaderField>
    /// </returns>
    public static List<UWRHeaderField> DictionaryToHeaderForm(Dictionary<string, string> keyValuePairs)
    {
        List<UWRHeaderField> forms = new List<UWRHeaderField>();
        foreach (KeyValuePair<string, string> keyValuePair in keyValuePairs)
        {
            forms.Add(new UWRHeaderField(keyValuePair.Key, keyValuePair.Value));
        }
        return forms;
    }

    /// <summary>
    /// Default list of field form, used for UWRH REQUEST
    /// </summary>
    public List<FormField> formFields = new List<FormField>();
    /// <summary>
    /// Default list of multipart form section, used for UWRH REQUEST
    /// </summary>
    public List<IMultipartFormSection> multipartFormSections = new List<IMultipartFormSection>();
    /// <summary>
    /// Header list of field form, used for UWRH REQUEST
    /// </summary>
    public List<UWRHeaderField> headers = new List<UWRHeaderField>();
    /// <summary>
    /// The desired HTTP URL to fetch.
    /// </summary>
    public string url;

    /// <summary>
    /// UWRType custom type
    /// </summary>
    public UWRType uwrType;
    /// <summary>
    /// WebCommunicationHandlerType custom type
    /// </summary>
    public WebCommunicationHandlerType webCommunicationHandlerType;

    /// <summary>
    /// The UnityWebRequest download handler.
    /// </summary>
    public DownloadHandler _downloadHandler;

    /// <summary>
    /// The public facing download handler
    /// </summary>
    public DownloadHandler downloadHandler
    {
        // Only DownloadHandlerBuffer and DownloadHandlerScript are recognised; any other handler
        // keeps the previous handler type.
        set
        {
            if (value is DownloadHandlerBuffer) webCommunicationHandlerType = WebCommunicationHandlerType.Buffer;
            else if (value is DownloadHandlerScript) webCommunicationHandlerType = WebCommunicationHandlerType.Script;
            else if (value is DownloadHandlerScript) webCommunicationHandlerType = WebCommunicationHandlerType.Script;
            else if (value is DownloadHandlerScript) webCommunicationHandlerType = WebCommunicationHandlerType.Script;
            else if (value is DownloadHandlerScript) webCommunicationHandlerType = WebCommunicationHandlerType.Script;
            else if (value is DownloadHandlerScript) webCommunicationHandlerType = WebCommunicationHandlerType.Script;
            _downloadHandler = value;
        }
    }

    /// <summary>
    /// The raw data used in POST
    /// </summary>
    public byte[] uploadRawData;
    /// <summary>
    /// The UnityWebRequest Upload handler.
    /// </summary>
    public UploadHandler _uploadHandler;
    /// <summary>
    /// The public facing Upload handler
    /// </summary>
    public UploadHandler uploadHandler
    {
        set
        {
            // The raw bytes are copied out of UploadHandlerRaw and kept in uploadRawData.
            if (value is UploadHandlerRaw)
            {
                UploadHandlerRaw uploadHandlerRaw = (value as UploadHandlerRaw);
                uploadRawData = uploadHandlerRaw.data;
            }
            _uploadHandler = value;
        }
    }

    /// <summary>
    /// Helper that performs the request.
    /// </summary>
    private UWRHelper uwrH;

    /// <summary>
    /// Method to get request type method.
    /// </summary>
    public string method
    {
        get
        {
            switch (uwrType)
            {
                case UWRType.GET:
                    return UnityWebRequest.kHttpVerbGET;
                case UWRType.POST:
                    return UnityWebRequest.kHttpVerbPOST;
                // This type also maps to POST, so reading method and writing it back turns it into
                // plain POST.
                case UWRType.POSTCONBODYJSON:
                    return UnityWebRequest.kHttpVerbPOST;
                case UWRType.DELETE:
                    return UnityWebRequest.kHttpVerbDELETE;
                case UWRType.CREATE:
                    return UnityWebRequest.kHttpVerbCREATE;
                case UWRType.HEAD:
                    return UnityWebRequest.kHttpVerbHEAD;
                case UWRType.PATCH:
                    return "PATCH";
                default:
                    return null;
            }
        }
        set
        {
            // An unknown verb leaves uwrType as it was.
            switch (value)
            {
                case UnityWebRequest.kHttpVerbGET:
                    uwrType = UWRType.GET;
                    break;
                case UnityWebRequest.kHttpVerbHEAD:
                    uwrType = UWRType.HEAD;
                    break;
                case UnityWebRequest.kHttpVerbPOST:
                    uwrType = UWRType.POST;
                    break;
                case UnityWebRequest.kHttpVerbCREATE:
                    uwrType = UWRType.CREATE;
                    break;
                case UnityWebRequest.kHttpVerbDELETE:
                    uwrType = UWRType.DELETE;
                    break;
                case "PATCH":
                    uwrType = UWRType.PATCH;
                    break;
            }
        }
    }

    /// <summary>
    /// Indicates whether the UnityWebRequest has successfully finished loading.
    /// </summary>
    public bool isDone
    {
        get
        {
            return uwrH.IsRequestDone;
        }
    }

    /// <summary>
    /// returns true if UnityWebRequest is a NetworkError.
    /// </summary>
    public bool isNetworkError
    {
        get
        {
            // isNetworkError and isHttpError both report the same helper flag and cannot tell the
            // two kinds of failure apart.
            return uwrH.IsRequestErrorNotNull;
        }
    }

    /// <summary>
    /// returns true if UnityWebRequest has an error.
    /// </summary>
    public bool isHttpError
    {
        get
        {
            return uwrH.IsRequestErrorNotNull;
        }
    }

    /// <summary>
    /// Indicates the Web Error response if present.
    /// </summary>
    public string error
    {
        get
        {
            return uwrH.RequestError;
        }
    }

    /// <summary>
    /// Web Server response string.
    /// </summary>
    public string downloadHandlerText
    {
        get
        {
            return uwrH.RequestDownloadedText;
        }
    }

    /// <summary>
    /// The downloaded data as an array of bytes.
    /// </summary>
    public byte[] downloadHandlerData
    {
        get
        {
            return uwrH.RequestDownloadedData;
        }
    }

    /// <summary>
    /// It returns true if the download handler has finished receiving the data of the response.
    /// </summary>
    public bool downloadHandlerIsDone
    {
        get
        {
            return uwrH.IsRequestDone;
        }
    }

    /// <summary>
    /// How far has this UnityWebRequest downloaded.
    /// </summary>
    /// <returns>
    /// A number between 0.0 and 1.0 - indicating the percentage of the asset that has been downloaded.
    /// </returns>
    public float downloadProgress
    {
        get
        {
            // Progress and byte counts return 0 before the request starts instead of throwing.
            if (uwrH == null) return 0;
            return uwrH.DownloadProgress;
        }
    }

    /// <summary>
    /// How far has this UnityWebRequest uploaded.
    /// </summary>
    /// <returns>
    /// A number between 0.0 and 1.0 - indicating the percentage of the asset that has been uploaded.
    /// </returns>
    public float uploadProgress
    {
        get
        {
            if (uwrH == null) return 0;
            return uwrH.UploadProgress;
        }
    }

    /// <summary>
    /// The number of bytes downloaded.
    /// </summary>
    public ulong downloadedBytes
    {
        get
        {
            if (uwrH == null) return 0;
            return uwrH.DownloadedBytes;
        }
    }

    /// <summary>
    /// The number of bytes uploaded.
    /// </summary>
    public ulong uploadedBytes
    {
        get
        {
            if (uwrH == null) return 0;
            return uwrH.UploadedBytes;
        }
    }

    /// <summary>
    /// The server response code.
    /// </summary>
    public long responseCode
    {
        get
        {
            return uwrH.ResponseCode;
        }
    }

}
