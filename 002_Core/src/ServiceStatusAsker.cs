/*
 * Requests the service status endpoint and turns its JSON answer into a ServiceStatusData.
 * Download replaces the form fields with a language field and an os field, then starts the request
 * through the base class. On completion, the first present node among maintenance, force,
 * recommended and independent_message sets the message type, text and url.
 * LastAppStatusMessageChanged then fires with true and the request object is released. On error an
 * empty ServiceStatusData is stored and the event fires with false.
 */
using SimpleJSON;
using System;
using UnityEngine;

[DefaultExecutionOrder(AppInitializationManager.BEFORE_AWAKE_EXECUTION_ORDER)]
public class ServiceStatusAsker : BrandedWebComunicationAsker
{
    [Header("AppVersionStatusAsker")]
    public ServiceStatusData lastServiceStatusData;
    public event Action<bool> LastAppStatusMessageChanged = (s) => { };
    private void Awake()
    {
        endPoint = "status";
    }
    public void Download(string appVersion, string languageCode = null)
    {
        id = "AppVersionStatusAsker";
        stringFormFields.Clear();
        // A null languageCode falls back to the current language from LanguagesManager; the os
        // field is always "windows".
        if (languageCode == null)
        { languageCode = LanguagesManager.main.GetActualLanguageUniversalCode(); }
        stringFormFields.Add(new FormField("language", languageCode));
        string os = "windows";
        stringFormFields.Add(new FormField("os", os));
        Download(true);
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

        var n = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        lastServiceStatusData = new ServiceStatusData();
        // result is true for any parsed response, even one with none of the four nodes, in which
        // case the message type keeps its default.
        lastServiceStatusData.result = true;

        var maintenanceNode = n["maintenance"];
        var forceNode = n["force"];
        var recommendedNode = n["recommended"];
        var independentMessageNode = n["independent_message"];

        // The checks run in priority order, so a response with both maintenance and force is
        // reported as maintenance only.
        if (maintenanceNode != null)
        {
            lastServiceStatusData.appStatusMessageType = ServiceStatusData.AppStatusMessageType.Maintenance;
            var tempNode = maintenanceNode["message"];
            if (tempNode != null)
            {
                lastServiceStatusData.text = tempNode.Value;
            }
            var urlNode = maintenanceNode["url"];
            // The url is copied only when a message node exists and the url value is not the
            // literal text "null"; otherwise url keeps its default.
            if (tempNode != null && urlNode.Value != "null")
            {
                lastServiceStatusData.url = urlNode.Value;
            }
        }
        else if (forceNode != null)
        {
            lastServiceStatusData.appStatusMessageType = ServiceStatusData.AppStatusMessageType.ForceUpdate;
            var tempNode = forceNode["message"];
            if (tempNode != null)
            {
                lastServiceStatusData.text = tempNode.Value;
            }
            var urlNode = forceNode["url"];
            if (tempNode != null && urlNode.Value != "null")
            {
                lastServiceStatusData.url = urlNode.Value;
            }
        }
        else if (recommendedNode != null)
        {
            lastServiceStatusData.appStatusMessageType = ServiceStatusData.AppStatusMessageType.RecommendedUpdate;
            var tempNode = recommendedNode["message"];
            if (tempNode != null)
            {
                lastServiceStatusData.text = tempNode.Value;
            }
            var urlNode = recommendedNode["url"];
            if (tempNode != null && urlNode.Value != "null")
            {
                lastServiceStatusData.url = urlNode.Value;
            }
        }
        else if (independentMessageNode != null) //Independet message
        {
            var tempNode = independentMessageNode["message"];
            // Unlike the other branches, this one sets the IndependentMessage type only when a
            // message is present.
            if (tempNode != null)
            {
                lastServiceStatusData.appStatusMessageType = ServiceStatusData.AppStatusMessageType.IndependentMessage;
                lastServiceStatusData.text = tempNode.Value;
            }
            var urlNode = independentMessageNode["url"];
            if (tempNode != null && urlNode.Value != "null")
            {
                lastServiceStatusData.url = urlNode.Value;
            }
        }

        LastAppStatusMessageChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }
    protected override void OnWebCommunicationError()
    {
        // The data is reset and listeners are notified before the base error handling runs and the
        // request object is released.
        lastServiceStatusData = new ServiceStatusData();
        LastAppStatusMessageChanged(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
