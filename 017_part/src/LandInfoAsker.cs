/*
 * Fetches one land's details from the land endpoint and publishes them. Download(hexId) posts the
 * hex id and tags the request id with it. On success the response is parsed into lastDataRecived
 * before both events fire; on error lastDataRecived is reset to default, so result reads false. In
 * both cases the web communication object is released last.
 */
using System;
using UnityEngine;
using SimpleJSON;

public interface IHexNameProvider
{
    string GetHexName();
}

public class LandInfoAsker : BrandedWebComunicationAsker
{
    [Header("SelderexLiveWebComNewChannelAsker")]
    public LandInfoAskerWebComData lastDataRecived;

    public static readonly string idPrefix = "LandInfoAsker_";

    protected void Awake()
    {
        id = idPrefix;
        endPoint = "api/v1/app/land";
    }

    public void Download(string hexId)
    {
        stringFormFields.Clear();
        // The id carries the hex id, for example "LandInfoAsker_abc" for "abc", so listeners of
        // LastDataRecivedWithThisIdChanged can tell which request finished.
        id = idPrefix + hexId;
        stringFormFields.Add(new FormField("hex_id", hexId));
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
        }

        if (WebCommunicationManager.main.debugLogWebCalls)
        {
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        }

        var jSONNode = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        lastDataRecived = default(LandInfoAskerWebComData);
        lastDataRecived.result = true;
        lastDataRecived.landInfoData = new LandInfoData();
        lastDataRecived.landInfoData.ParseJson(jSONNode);
        lastDataRecived.message = jSONNode["message"];
        LastDataRecivedChanged(true);
        LastDataRecivedWithThisIdChanged(true, id);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        lastDataRecived = default(LandInfoAskerWebComData);
        LastDataRecivedChanged(false);
        LastDataRecivedWithThisIdChanged(false, id);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }

    /// <summary>
    /// The empty delegates let the events be raised with no subscribers without throwing.
    /// </summary>
    public event Action<bool> LastDataRecivedChanged = delegate { };
    public event Action<bool, string> LastDataRecivedWithThisIdChanged = delegate { };
}

[System.Serializable]
public struct LandInfoAskerWebComData
{
    public bool result;
    public LandInfoData landInfoData;
    public string message;
}
