/*
 * Sends a request to the info endpoint with the language, optional coordinates and OS. It parses
 * the JSON reply into OverBaseInfoData and reports success or failure through
 * LastAppInfoMessageChanged. On error the data is reset to its default, which leaves result false.
 * OverBaseInfoData works out the current UTC time from the server's time plus the realtime that
 * has passed since the reply.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public struct OverBaseInfoData
{
    public bool result;
    public DateTime lastDateTimeUTC;
    public double lastDateTimeUTC_time;
    public bool forceGPSBan;
    public InfoWebSystemData webSystemData;
    public RelocSystemData relocSystemData;

    /// <summary>
    /// Example: the server reported 12:00:00 at realtime 50 s, so at realtime 80 s this returns
    /// 12:00:30. It uses time since startup, so changes to the device clock do not affect it.
    /// </summary>
    public DateTime CurrentDateTimeUTC
    {
        get
        {
            return lastDateTimeUTC.AddSeconds(Time.realtimeSinceStartupAsDouble - lastDateTimeUTC_time);
        }
    }
}

public class OverBaseInfoAsker : BrandedWebComunicationAsker
{
    public OverBaseInfoData lastOverBaseInfoData;
    public event Action<bool> LastAppInfoMessageChanged = delegate { };

    public void Awake()
    {
        endPoint = "info";
    }

    public void Download(string latitude, string longitude)
    {
        id = "AppInfoAsker";

        stringFormFields.Clear();

        stringFormFields.Add(new FormField("language", LanguagesManager.main.GetActualLanguageUniversalCode()));
        // Coordinates are sent only when both are non-empty; a single value is dropped.
        if (!string.IsNullOrEmpty(latitude) && !string.IsNullOrEmpty(longitude))
        {
            stringFormFields.Add(new FormField("latitude", latitude));
            stringFormFields.Add(new FormField("longitude", longitude));
        }

        string os;
        // The OS field is always sent as "windows".
        os = "windows";
        stringFormFields.Add(new FormField("os", os));

        Download();
    }

    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();

        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        JSONNode root = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        ParseNode(root);

        // The event is raised after ParseNode has filled lastOverBaseInfoData, so listeners read
        // complete data. The web object is released afterwards.
        LastAppInfoMessageChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected virtual void ParseNode(JSONNode node)
    {
        // A new struct is made for each reply, so fields missing from this reply do not keep
        // values from an earlier one.
        lastOverBaseInfoData = new OverBaseInfoData();
        lastOverBaseInfoData.result = true;

        // If parsing fails, TryParse leaves DateTime.MinValue, and CurrentDateTimeUTC then counts
        // forward from that.
        DateTime.TryParse((string)node["datetime_utc"], out lastOverBaseInfoData.lastDateTimeUTC);
        lastOverBaseInfoData.lastDateTimeUTC_time = Time.realtimeSinceStartupAsDouble;

        lastOverBaseInfoData.forceGPSBan = node["force_gps_ban"];


        JSONNode webDataNode = node["web_data"];
        // When there is no web_data object, the same keys are read from the root node.
        if (webDataNode == null)
        {
            webDataNode = node; //OLD_CODE
        }

        InfoWebSystemData webSystemData = new InfoWebSystemData();
        webSystemData.webServiceVersion = (int)webDataNode["web_service_version"];

        webSystemData.useCompressedNetData = (bool)webDataNode["use_compressed_netdata"];
        webSystemData.useWebSocketSystem = (bool)webDataNode["use_websocket_system"];
        webSystemData.useWebSocketSystemInEvent = (bool)webDataNode["use_websocket_system_in_event"];

        webSystemData.sendPosInterval = (float)webDataNode["send_pos_interval"];
        webSystemData.sendFaceInterval = (float)webDataNode["send_face_interval"];
        webSystemData.sendBodyInterval = (float)webDataNode["send_body_interval"];
        webSystemData.sendInRoomInterval = (float)webDataNode["send_in_room_interval"];

        // The ping fields are read only when ping_activity is present; otherwise they keep their
        // default values.
        if (webDataNode.HasKey("ping_activity"))
        {
            int activityIndex = (int)webDataNode["ping_activity"];
            // The integer is cast straight to the enum, so the server's numbers must match the
            // enum's values.
            webSystemData.pingActivityType = (InfoWebSystemData.WebSystemPingActivityType)activityIndex;
            webSystemData.pingActivitySeconds = (float)webDataNode["ping_activity_seconds"];
            webSystemData.pingActivityUrl = (string)webDataNode["ping_activity_url"];
        }
        lastOverBaseInfoData.webSystemData = webSystemData;

        JSONNode mapToEarnNode = node["map_to_earn"];
        RelocSystemData relocSystemData = new RelocSystemData();

        // The fallbacks 75, 10 and 3 apply only when map_to_earn exists but lacks a key. Without
        // the node, every field keeps its default.
        if (mapToEarnNode != null)
        {
            if (mapToEarnNode.HasKey("reloc_jpeg_quality"))
            {
                relocSystemData.relocJpegQuality = (int)mapToEarnNode["reloc_jpeg_quality"];
            }
            else
            {
                relocSystemData.relocJpegQuality = 75;
            }

            if (mapToEarnNode.HasKey("relocalization_timeout"))
            {
                relocSystemData.relocalizationTimeout = (int)mapToEarnNode["relocalization_timeout"];
            }
            else
            {
                relocSystemData.relocalizationTimeout = 10;
            }

            if (mapToEarnNode.HasKey("reloc_max_tries"))
            {
                relocSystemData.relocalizationMaxTries = (int)mapToEarnNode["reloc_max_tries"];
            }
            else
            {
                relocSystemData.relocalizationMaxTries = 3;
            }

            relocSystemData.inferenceUrl = (string)mapToEarnNode["inference_url"];
        }

        lastOverBaseInfoData.relocSystemData = relocSystemData;
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        lastOverBaseInfoData = new OverBaseInfoData();

        // A false result makes OverBaseInfoManager retry.
        LastAppInfoMessageChanged(false);

        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
