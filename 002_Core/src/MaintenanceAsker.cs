/*
 * Fetches a maintenance notice over the web layer inherited from WebCommunicationAsker. Download
 * builds a fresh WebCommunicationObject from the serialized id, url, UWRType, headers and form
 * fields, then asks for it. When the request finishes, the JSON body is read into
 * lastMaintenanceData (an integer maintenanceType and a text), and LastMaintenanceDataChanged
 * fires with true. On error the data is reset to an empty MaintenanceData and the event fires with
 * false. In both cases the request object is released afterwards, so each Download starts from a
 * newly built request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorlaRo.Common;

[System.Serializable]
public class MaintenanceAsker : WebCommunicationAsker
{
    [Header("UWRType")]
    public UWRType UWRType = UWRType.GET;

    #region Download Variables
    [Header("Data")]
    public string id;
    public string url;
    public bool useStreamingAssetForDownload;
    public List<UWRHeaderField> headers = new List<UWRHeaderField>();
    public List<FormField> stringFormFields = new List<FormField>();
    #endregion

    [Header("Download"), SerializeField, Range(0f, 1f)]
    protected float downloadProgress;
    /// <summary>
    /// Live progress is 0 until a request object with a running nested coroutine exists; Update
    /// copies it into downloadProgress in the editor so the inspector slider can show it.
    /// </summary>
    public float DownloadProgress
    {
        get
        {
            if (WebCommunicationObject != null && WebCommunicationObject.UWRNestedCoroutine != null)
                return WebCommunicationObject.UWRHelper.DownloadProgress;
            else
                return 0;
        }
    }

    [Header("Editor")]
    public bool downloadOnStart;//Debug
    public bool downloadNow;//Debug

    [Header("ForceUpdateAsker")]
    public MaintenanceData lastMaintenanceData;
    public event Action<bool> LastMaintenanceDataChanged = (s) => { };

    void OnValidate()
    {
        // Ticking downloadNow in the inspector starts one request and then clears the box, so it
        // behaves like a button.
        if (downloadNow)
        {
            Download();
            downloadNow = false;
        }
    }

    void Start()
    {
        if (downloadOnStart)
            Download();
    }

    void Update()
    {
        if (Application.isEditor)
            downloadProgress = DownloadProgress;
    }

    void SetWebCommunicationObject()
    {
        WebCommunicationObject = new WebCommunicationObject();
        WebCommunicationObject.Id = id.ToString();
        WebCommunicationObject.URL = url;
        WebCommunicationObject.UWRType = UWRType;
        // Form fields are attached only for GET and POST, so any other UWRType sends none; a null
        // or empty list leaves the new object's form fields unset.
        if (stringFormFields != null && stringFormFields.Count > 0)
        {
            if (UWRType == UWRType.GET)
            {
                WebCommunicationObject.FormFields = stringFormFields;
            }
            else if (UWRType == UWRType.POST)
            {
                WebCommunicationObject.FormFields = stringFormFields;
            }
        }
        if (headers != null && headers.Count > 0)
        {
            WebCommunicationObject.Headers = headers;
        }
    }
    public void Download(string appVersion, string language)
    {
        // A finished earlier request is released before a new one is built, and the language field
        // then replaces all previous form fields.
        if (AskStatus == WebCommunicationObjectAskerStatus.GotIt)
            WebCommunicationObjectNoLongerNeeded();
        stringFormFields.Clear();
        stringFormFields.Add(new FormField("language", language));
        Download();
    }

    protected void Download()
    {
        SetWebCommunicationObject();
        AskForWebCommunicationObject();
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }
    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();
        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        var n = SimpleJSON.JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        lastMaintenanceData = new MaintenanceData();
        string maintenanceTypeStr = n["maintenanceType"].Value;
        // A missing or non-numeric maintenanceType leaves typeIndex at 0, so it maps to the enum
        // value 0; the string "2" maps to (MaintenanceType)2.
        Int32.TryParse(maintenanceTypeStr, out int typeIndex);
        lastMaintenanceData.maintenanceType = (MaintenanceData.MaintenanceType)typeIndex;
        lastMaintenanceData.text = n["text"].Value;
        LastMaintenanceDataChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }
    protected override void OnWebCommunicationError()
    {
        lastMaintenanceData = new MaintenanceData();
        LastMaintenanceDataChanged(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
