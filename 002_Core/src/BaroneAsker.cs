/*
 * Sends a POST form to the "user/barone" endpoint with a user id and a type. It reads the JSON
 * "result" flag into lastBaroneData and raises LastBaroneDataChanged: true when a response was
 * parsed, false on error. Once the server answers true, alreadyDone makes every later
 * Download(userUuid, ...) call a no-op for this instance.
 */
using LorlaRo.Common;
using SimpleJSON;
using System;
using UnityEngine;

public class BaroneAsker : BrandedWebComunicationAsker
{
    [Header("BaroneAsker")]
    public BaroneData lastBaroneData;
    public bool alreadyDone;

    public event Action<bool> LastBaroneDataChanged = (s) => { };

    protected override void OnValidate()
    {
        base.OnValidate();
    }

    private void Awake()
    {
        UWRType = UWRType.POST;
        endPoint = "user/barone";
        id = "BaroneAsker";
        // This builds the URL now and sets settedOnce, so the base Start does not rebuild it.
        SetSelderexDefautUrlsPWS();
    }

    public void Download(string userUuid, BaroneType cheating_type, string languageCode = null)
    {
        // The fields are cleared even when alreadyDone skips the request, so no stale fields are
        // left behind.
        stringFormFields.Clear();
        if (!alreadyDone)
        {
            // A null or empty id returns without a request and without raising
            // LastBaroneDataChanged.
            if (string.IsNullOrEmpty(userUuid))
                return;
            stringFormFields.Add(new FormField("user_uuid", userUuid));
            // BaroneType.None leaves out cheating_type, but description is still sent, carrying
            // the enum name "None".
            if (cheating_type != BaroneType.None)
                stringFormFields.Add(new FormField("cheating_type", ((int)cheating_type).ToString()));
            stringFormFields.Add(new FormField("description", cheating_type.ToString()));
            // This goes through the branded Download override, which appends the version and
            // platform fields and headers before sending.
            Download(true);
        }
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }

    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();

        if (Application.isEditor)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        if (Application.isEditor)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        JSONNode jsonResult = JSON.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        var result = jsonResult["result"].Value;
        lastBaroneData = new BaroneData();
        // Only the text "true", after trimming and in any letter case, counts as success; any
        // other value leaves result false.
        if (result.Trim().ToLower() == "true")
        {
            lastBaroneData.result = true;
        }
        if (lastBaroneData.result)
        {
            alreadyDone = true;
        }
        // True here only means a response was parsed; listeners must read lastBaroneData.result
        // for the server's answer.
        LastBaroneDataChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }
    protected override void OnWebCommunicationObjectWaiting()
    {
    }
    protected override void OnWebCommunicationError()
    {
        // The data is reset before listeners are told, so they never see the previous call's
        // result.
        lastBaroneData = new BaroneData();
        LastBaroneDataChanged(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
