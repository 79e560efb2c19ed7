/*
 * Posts a user's acceptance of a terms type and version to the user/terms/accept endpoint and
 * parses the reply. Awake configures the request, Download fills the form fields and starts it,
 * and the finish or error callback stores a UserTermsResponse in lastDataRecived, raises
 * LastDataRecivedChanged with true or false, then releases the communication object.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class UserTermsAsker : BrandedWebComunicationAsker
{
    [Header("CollectiblesResearcher")]
    public UserTermsResponse lastDataRecived;

    protected void Awake()
    {
        endPoint = "user/terms/accept";
        UWRType = UWRType.POST;


        allowedServices = new List<ServerService> { ServerService.SELDEREX, ServerService.UWAY, ServerService.P4R };
        fallbackServerService = ServerService.SELDEREX;
    }

    public void Download(bool accepted, UserTermsType termsType = UserTermsType.General, float version = 1)
    {
        id = nameof(UserTermsAsker);

        // Cleared first so repeated calls don't accumulate duplicate fields.
        stringFormFields.Clear();

        stringFormFields.Add(new FormField("accepted", "" + accepted));
        // The enum is sent as its integer value.
        stringFormFields.Add(new FormField("terms_type", "" + (int)termsType));
        stringFormFields.Add(new FormField("terms_version", "" + version));

        base.Download(true);
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }

    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();

        if (WebCommunicationManager.main.debugLogWebCalls) Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        if (WebCommunicationManager.main.debugLogWebCalls) Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        JSONNode N = JSON.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        JSONNode N2 = N["result"];


        lastDataRecived = new UserTermsResponse();
        // An unparsable result leaves result false because TryParse writes false on failure.
        bool.TryParse(N2, out lastDataRecived.result);
        lastDataRecived.message = N["message"];

        LastDataRecivedChanged.Invoke(true);

        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {

    }

    protected override void OnWebCommunicationError()
    {
        // On error, listeners still get a fresh, empty response and false before base handling.
        lastDataRecived = new UserTermsResponse();
        LastDataRecivedChanged.Invoke(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }

    public event Action<bool> LastDataRecivedChanged = delegate { };
}
