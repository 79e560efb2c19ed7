/*
 * Asker set up in the inspector that turns its fields into a WebCommunicationObject and requests
 * it through the base class. Download releases an object it already holds, builds a new one and
 * asks the manager for it. This happens in Start when downloadOnStart is set, or from the
 * inspector when downloadNow is ticked. For POSTCONBODYJSON the form fields are packed into a
 * UTF-8 JSON body; GET and POST pass the list as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;

public class SimpleWebCommunicationAsker : WebCommunicationAsker
{
    [Header("UWRType")]
    public UWRType UWRType;
    [Header("UWRType")]
    public WebCommunicationHandlerType webCommunicationHandlerType;

    [Header("File")]
    public string filePathWhereSave;
    public string filePathToUpload;

    [Header("Data")]
    public string id;
    /// <summary>
    /// With a matching id, the manager shares one active request between askers.
    /// </summary>
    public string url;
    public bool useStreamingAssetForDownload;

    public List<UWRHeaderField> headers = new List<UWRHeaderField>();
    public List<FormField> stringFormFields = new List<FormField>();

    [Header("Download")] [SerializeField] [Range(0, 1)]
    protected float downloadProgress;

    [Header("Download")] [SerializeField] [Range(0, 1)]
    protected float uploadProgress;

    [Header("Editor")]
    public bool downloadOnStart;
    public bool downloadNow;
    /// <summary>
    /// Reads the live value from the shared helper, but only once the manager has attached a
    /// coroutine; before that it returns 0.
    /// </summary>
    public float DownloadProgress
    {
        get
        {
            if (WebCommunicationObject != null && WebCommunicationObject.UWRNestedCoroutine != null)
                return WebCommunicationObject.UWRHelper.DownloadProgress;

            return 0;
        }
    }
    public float UploadProgress
    {
        get
        {
            if (WebCommunicationObject != null && WebCommunicationObject.UWRNestedCoroutine != null)
                return WebCommunicationObject.UWRHelper.UploadProgress;

            return 0;
        }
    }

    protected virtual void OnValidate()
    {
        if (downloadNow)
        {
            // Ticking downloadNow triggers a request from the editor and then clears the flag.
            Download(true);
            downloadNow = false;
        }
    }

    protected void Start()
    {
        if (downloadOnStart)
        {
            Download();
        }
    }

    protected void SetWebCommunicationObject()
    {
        // This assignment is ignored while the status is GotIt, which is why Download releases the
        // old object first.
        WebCommunicationObject = new WebCommunicationObject();
        // The manager matches active requests by this Id, so askers with equal ids join the same
        // request.
        WebCommunicationObject.Id = id.ToString();
        WebCommunicationObject.URL = url;
        WebCommunicationObject.UWRType = UWRType;

        WebCommunicationObject.WebCommunicationObjectType = webCommunicationHandlerType;
        WebCommunicationObject.FilePathWhereSave = filePathWhereSave;
        WebCommunicationObject.FilePathToUpload = filePathToUpload;
        
        if (stringFormFields != null && stringFormFields.Count > 0)
        {
            // GET and POST hand over the same list; the manager chooses query or form use from
            // UWRType.
            if (UWRType == UWRType.GET)
            {
                WebCommunicationObject.FormFields = stringFormFields;
            }
            else if (UWRType == UWRType.POST)
            {
                WebCommunicationObject.FormFields = stringFormFields;
            }
            else if (UWRType == UWRType.POSTCONBODYJSON)
            {
                JSONObject jsonObject = new JSONObject();
                foreach (FormField ff in stringFormFields)
                {
                    // Fields with neither a string nor a node are left out. For example, {a,"1"}
                    // and {b,node {"x":2}} give {"a":"1","b":{"x":2}}.
                    if(!string.IsNullOrEmpty(ff.field))
                        jsonObject.Add(ff.fieldKey, ff.field);
                    else if(ff.node!=null)
                        jsonObject.Add(ff.fieldKey, ff.node);
                }

                byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonObject.ToString());

                if(WebCommunicationManager.main.debugLogWebCalls)
                    Debug.Log("Sended Json POSTCONBODYJSON "+jsonObject.ToString());
                
                WebCommunicationObject.Body = bodyRaw;
            } 
        }
        
        // Headers are set only when the list is non-empty.
        if(headers!= null && headers.Count>0)WebCommunicationObject.Headers = headers;
    }

    public void AddHeaders(UWRHeaderField uwrHeaderField, bool overrideValue=true)
    {  
        // The first header with the same key is removed and the new one is appended at the end.
        // With overrideValue false, duplicate keys can build up.
        if (overrideValue)
        {
            for (int index = 0; index < headers.Count; index++)
            {
                UWRHeaderField headerField = headers[index];
                if (headerField.fieldKey == uwrHeaderField.fieldKey)
                {
                    headers.Remove(headerField); break;
                }
            }
        }
        headers.Add(uwrHeaderField);
    }

    protected virtual void Download(bool forceReset = true)
    {
        // Releasing sets the status back to None, which AskForWebCommunicationObject needs before
        // it will act. With forceReset false and the status still GotIt, the ask only logs a
        // warning.
        if (forceReset && AskStatus == WebCommunicationObjectAskerStatus.GotIt)
        {
            WebCommunicationObjectNoLongerNeeded();
        }

        SetWebCommunicationObject();
        AskForWebCommunicationObject();
    }
    
    
    /// <summary>
    /// Builds the object only if it is missing, then looks it up by Id with onlyGet. This never
    /// starts or joins a request, and it yields null when no request with that Id is active.
    /// </summary>
    protected virtual void UpdateWebCommunicationObject()
    {
        if (WebCommunicationObject == null)
        {
            SetWebCommunicationObject();
        }
        WebCommunicationObject = WebCommunicationManager.main.AskForAnActiveWebCommunicationObject(this, true);
    }
}
