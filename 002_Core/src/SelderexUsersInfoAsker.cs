/*
 * Fetches public profiles for a list of user ids and stores them in lastDataRecived. Download
 * joins the ids into one form field and starts the base request. On completion, each entry of the
 * users array becomes a PublicSelderexUserData; on error, an empty data object is kept. Either
 * way, LastDataRecivedChanged fires before the web communication object is released.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;
using System;
using UnityEngine;

public class SelderexUsersInfoAsker : BrandedWebComunicationAsker
{
    [Header("SelderexLiveWebComNewChannelAsker")]
    public SelderexLiveUsersInfoAskerData lastDataRecived;

    public event Action<bool> LastDataRecivedChanged = (s) => { };

    protected void Awake()
    {
        endPoint = "users";
        id = "SelderexLiveSelderexUsersInfoAsker";

        // Only these services may serve the call, with SELDEREX used as the fallback.
        allowedServices = new List<ServerService> { ServerService.SELDEREX, ServerService.UWAY, ServerService.P4R };
        fallbackServerService = ServerService.SELDEREX;
    }

    public void Download(string[] ids)
    {
        stringFormFields.Clear();

        // Ids are joined with commas and the trailing comma is removed, so {"a","b"} becomes
        // "a,b". An empty array sends no ids field, and a null array throws on ids.Length.
        string stringIds = "";

        for (int i = 0; i < ids.Length; i++)
        {
            stringIds += ids[i] + ",";
        }

        if (stringIds.Length > 0)
            stringIds = stringIds.Remove(stringIds.Length - 1);

        if (!string.IsNullOrEmpty(stringIds))
        {
            stringFormFields.Add(new FormField("ids", stringIds));
        }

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
            Debug.Log("SelderexLiveSelderexUsersInfoAsker " + WebCommunicationObject.UWRHelper.RequestDownloadedText);
        }

        JSONNode mainJsonNode = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        var resultJson = mainJsonNode["result"];

        lastDataRecived = new SelderexLiveUsersInfoAskerData();

        // A missing or non-boolean result leaves result false and users null.
        bool.TryParse(resultJson, out lastDataRecived.result);

        if (lastDataRecived.result)
        {
            lastDataRecived.users = new List<PublicSelderexUserData>();

            var userList = (JSONArray)mainJsonNode["users"];

            // Users are added in the order the reply lists them.
            for (int i = 0; i < userList.Count; i++)
            {
                PublicSelderexUserData publicUser = new PublicSelderexUserData();

                publicUser.ParseJson(userList[i]);

                lastDataRecived.users.Add(publicUser);
                }
        }

        lastDataRecived.message = mainJsonNode["message"];

        // True means the call completed; listeners check result before reading users.
        LastDataRecivedChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        // On error the message and users are dropped, and listeners receive false.
        lastDataRecived = new SelderexLiveUsersInfoAskerData();

        LastDataRecivedChanged(false);

        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
