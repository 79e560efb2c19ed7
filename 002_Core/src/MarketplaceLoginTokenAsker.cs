/*
 * Exchanges a token for a login token and user uuid through the authentication endpoint, reporting
 * the outcome through a single event. Download sends the token as the only form field. On
 * completion the JSON "result" is read as text and parsed; token and user_uuid are kept only when
 * it parses as true. The first entry of "errors", if any, fills message. On error an empty data
 * object is stored and the event fires with false, and both paths release the web communication
 * object.
 */
using LorlaRo.Common;
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MarketplaceLoginTokenAsker : SelderexWebComunicationAsker
{
    [Header("SelderexLiveWebComNewChannelAsker")]
    public MarketplaceLoginTokenAskerData lastDataRecived;

    protected void Awake()
    {
        endPoint = "api/v1/authentication/login-token";
        id = "MarketplaceLoginTokenAsker";
    }

    public void Download(string token)
    {
        stringFormFields.Clear();

        stringFormFields.Add(new FormField("token", token));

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

        JSONNode n = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        // bool.TryParse ignores case, so "true" or "True" gives true; any other text leaves result
        // false and skips the token fields.
        string resultString = (string)n["result"];
        lastDataRecived = new MarketplaceLoginTokenAskerData();
        bool.TryParse(resultString, out lastDataRecived.result);

        if (lastDataRecived.result)
        {
            lastDataRecived.token = (string)n["token"];
            lastDataRecived.user_uuid = (string)n["user_uuid"];
        }

        JSONNode errorJsNode = n["errors"];
        // Only the first error's message is kept.
        if (errorJsNode != null)
        {
            JSONArray errorsJsArray = (JSONArray)errorJsNode;
            if (errorsJsArray.Count > 0)
            {
                lastDataRecived.message = (string)errorsJsArray[0]["message"];
            }
        }

        // True here means the call completed, not that login succeeded; listeners must check
        // lastDataRecived.result.
        LastDataRecivedChanged(true);

        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        lastDataRecived = new MarketplaceLoginTokenAskerData();
        LastDataRecivedChanged(false);

        base.OnWebCommunicationError();

        WebCommunicationObjectNoLongerNeeded();
    }

    public event System.Action<bool> LastDataRecivedChanged = (s) => { };
}
