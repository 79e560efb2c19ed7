/*
 * Asks the "user/marketplace_auth_token" endpoint for a marketplace auth token, sending the oauth
 * token, the provider string and a language as form fields. The parsed auth_token is stored in
 * lastDataRecived. LastDataRecivedChanged fires true whenever a response is parsed and false on
 * error, while result is set only when the token is non-empty. MarketplaceManager waits on that
 * event.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class MarketplacePWSTokenAsker : SelderexWebComunicationAsker
{
    [Header("SelderexLiveWebComNewChannelAsker")]
    public MarketplaceTokenAskerData lastDataRecived;

    public event Action<bool> LastDataRecivedChanged = (s) => { };

    protected void Awake()
    {
        endPoint = "user/marketplace_auth_token";
        id = "MarketplaceTokenAsker";
    }

    public void Download(string oauth_token, LoginType loginType, string languageCode = null)
    {
        // This clears the previous request's fields before the new ones are added.
        stringFormFields.Clear();
        stringFormFields.Add(new FormField("oauth", oauth_token));
        stringFormFields.Add(new FormField("oauth_provider", loginType.GetLoginTypeString()));
        // Only null falls back to the current app language; an empty string is sent as it is.
        if (languageCode == null)
            languageCode = LanguagesManager.main.GetActualLanguageUniversalCode();
        stringFormFields.Add(new FormField("language", languageCode));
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
        JSONNode jsonResult = JSON.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        lastDataRecived = new MarketplaceTokenAskerData();
        lastDataRecived.auth_token = jsonResult["auth_token"];
        // A missing or empty token leaves result false, even though the event still reports true.
        if (!string.IsNullOrEmpty(lastDataRecived.auth_token))
        {
            lastDataRecived.result = true;
        }
        LastDataRecivedChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }
    protected override void OnWebCommunicationObjectWaiting()
    {
    }
    protected override void OnWebCommunicationError()
    {
        // The data is cleared before the event so listeners never see a token from an earlier
        // call.
        lastDataRecived = new MarketplaceTokenAskerData();
        LastDataRecivedChanged(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
