/*
 * Requests the current user's profile and stores it in lastDataRecived. Download starts the base
 * request. The finished and error overrides each replace lastDataRecived, raise
 * LastDataRecivedChanged (true on completion, false on error) and then release the web
 * communication object.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;
using System;
using UnityEngine;

public class SelderexUserProfileInfoAsker : BrandedWebComunicationAsker
{
    [Header("SelderexLiveWebComNewChannelAsker")]
    public SelderexUserProfileInfoAskerData lastDataRecived;

    public event Action<bool> LastDataRecivedChanged = (s) => { };

    protected void Awake()
    {
        endPoint = "user/profile";
        id = "SelderexLiveSelderexUserProfileInfoAsker";

        allowedServices = new List<ServerService> { ServerService.SELDEREX, ServerService.UWAY, ServerService.P4R };
        fallbackServerService = ServerService.SELDEREX;
    }

    /// <summary>
    /// Clears fields left from earlier calls, so the request carries no form fields.
    /// </summary>
    public void Download(string oauthToken)
    {
        stringFormFields.Clear();
        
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
        {
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        }

        if (WebCommunicationManager.main.debugLogWebCalls)
        {
            Debug.Log("SelderexUserProfileInfoAsker " + WebCommunicationObject.UWRHelper.RequestDownloadedText);
        }

        JSONNode mainJsonNode = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        var resultJson = mainJsonNode["result"];

        lastDataRecived = new SelderexUserProfileInfoAskerData();

        // A missing or non-boolean result leaves result false, and userProfile then keeps its
        // default value.
        bool.TryParse(resultJson, out lastDataRecived.result);

        if (lastDataRecived.result)
        {
            ProfileSelderexUserData selderexUserData = new ProfileSelderexUserData();

            // The user object is parsed with the same ProfileSelderexUserData code used for login
            // replies.
            selderexUserData.ParseJson(mainJsonNode["user"]);

            lastDataRecived.userProfile = selderexUserData;
        }

        lastDataRecived.message = mainJsonNode["message"];

        // True only means the reply arrived and was parsed; callers check result for success.
        LastDataRecivedChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        // The error path keeps no message or profile, so listeners see an empty data object with
        // result false.
        lastDataRecived = new SelderexUserProfileInfoAskerData();

        LastDataRecivedChanged(false);

        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
