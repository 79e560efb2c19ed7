/*
 * Sends a publication uuid, url and file platform as form fields with the current user's OAuth
 * header, then parses the JSON reply into an IpfsResponse. On success LastData is replaced and
 * LastDataChanged(true) fires; on error LastDataChanged(false) fires and LastData keeps its
 * previous value.
 */
using System;
using UnityEngine;

public class IpfsAsker : BrandedWebComunicationAsker
{
    [SerializeField]
    private IpfsResponse lastData;

    public IpfsResponse LastData { get => lastData; set => lastData = value; }
    public event Action<bool> LastDataChanged;

    public void Download(string uuid, string url, string platform)
    {
        // Clearing first stops fields from an earlier request from being sent again.
        stringFormFields.Clear();

        stringFormFields.Add(new FormField("project_publication_uuid", uuid));
        stringFormFields.Add(new FormField("url", url));
        stringFormFields.Add(new FormField("file_platform", platform));

        SetAuthorizationHeader(UserManager.main.UserData.oauthToken);

        Download();
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }

    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();

        if (WebCommunicationManager.main.debugLogWebCalls)
        {
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        }

        // LastData is assigned before the event fires, so listeners that receive true can read it
        // right away.
        LastData = JsonUtility.FromJson<IpfsResponse>(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        LastDataChanged?.Invoke(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        base.OnWebCommunicationError();
        // The web object is released before listeners are told about the failure.
        WebCommunicationObjectNoLongerNeeded();

        LastDataChanged?.Invoke(false);
    }
}
