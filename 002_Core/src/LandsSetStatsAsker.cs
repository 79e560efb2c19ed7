/*
 * Sends a POST to the stats increment endpoint with four form fields and reports the outcome
 * through a single event. Download fills the form fields and starts the request. On success the
 * response JSON's "result" flag is stored in lastLandsStatsData and the event fires with true. On
 * error an empty data object is stored and the event fires with false. Both paths then release the
 * web communication object.
 */
using LorlaRo.Common;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class LandsSetStatsAsker : BrandedWebComunicationAsker
{
    public LandsSetStatsData lastLandsStatsData;

    void Awake()
    {
        UWRType = UWRType.POST;

        endPoint = "api/v1/stats/increment";
        id = "LandsStatsAsker";

        SetSelderexDefautUrlsMWS();
    }

    public void Download(string auth_type, string auth_value, string stat,string land_hex_id)
    {
        // Resets id to the same value Awake sets, so every request from this asker carries that
        // tag even if id was changed in between.
        id = "LandsStatsAsker";

        // Clearing first stops fields from an earlier call from being sent again alongside the new
        // ones.
        stringFormFields.Clear();
        stringFormFields.Add(new FormField("auth_type", auth_type));
        stringFormFields.Add(new FormField("auth_value", auth_value));
        stringFormFields.Add(new FormField("stat", stat));
        stringFormFields.Add(new FormField("land_hex_id", land_hex_id));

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

        lastLandsStatsData = new LandsSetStatsData();
        lastLandsStatsData.result = n["result"].AsBool;

        // The data is assigned before the event fires, so handlers that read lastLandsStatsData
        // see this response.
        LastLandsStatsDataDataChanged(true);

        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        // A fresh empty object replaces the previous one before the false event, so listeners
        // cannot read a result left from an earlier call.
        lastLandsStatsData = new LandsSetStatsData();
        LastLandsStatsDataDataChanged(false);

        base.OnWebCommunicationError();

        WebCommunicationObjectNoLongerNeeded();
    }

    public event System.Action<bool> LastLandsStatsDataDataChanged = (s) => { };
}
