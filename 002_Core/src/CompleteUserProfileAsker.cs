/*
 * Finishes a user's profile after an OAuth login by posting to user/auth/complete_profile and
 * parsing the JSON reply. Download builds the form from the chosen CompleteMode and hands off to
 * the base class's Download(true), which later calls OnWebCommunicationFinished or
 * OnWebCommunicationError. Results are stored in the two public last-data fields and announced
 * through LastDataRecivedChanged, with true after a parsed reply and false after a communication
 * error. Both handlers release the communication object once listeners have been told.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;

public class CompleteUserProfileAsker : BrandedWebComunicationAsker
{
    /// <summary>
    /// The argument is true after a reply was parsed and false after a web error; the empty handler
    /// lets Invoke run with no subscribers.
    /// </summary>
    public event Action<bool> LastDataRecivedChanged = (s) => { };

    public SelderexLoginAskerData lastSelderexLoginAskerData;
    /// <summary>
    /// Reset to None before each parse, then set from the reply's result_code.
    /// </summary>
    public CompleteSocialProfileResponseCode lastSelderexLoginAskerDataResponseCode;

    protected void Awake()
    {
        // Request type and endpoint are fixed in Awake; each Download only rebuilds the form.
        UWRType = UWRType.POST;
        endPoint = "user/auth/complete_profile";
    }


    public void Download(string oauth, LoginType loginType, CompleteMode completeMode
        , bool hardMode = false
        , string username = null
        , string email = null
        , string password = null
        , string user_pair_uuid = null
        , string languageCode = null)
    {
        id = "CompleteUserProfileAsker";

        SetSelderexDefautUrlsPWS();

        // The field list is reused between calls, so fields from the previous request are removed
        // first.
        stringFormFields.Clear();
        stringFormFields.Add(new FormField("oauth", oauth));
        stringFormFields.Add(new FormField("oauth_provider", loginType.GetLoginTypeString()));
        // Lowercased mode name, e.g. CompleteMode.Social is sent as "social".
        stringFormFields.Add(new FormField("complete_mode", completeMode.ToString().ToLower()));

        switch (completeMode)
        {

            // Null or empty values are left out of the form rather than sent blank.
            case CompleteMode.Username_Password:
                if (!String.IsNullOrEmpty(username))
                    stringFormFields.Add(new FormField("username", username));
                if (!String.IsNullOrEmpty(email))
                    stringFormFields.Add(new FormField("email", email));
                if (!String.IsNullOrEmpty(password))
                    stringFormFields.Add(new FormField("password", password));
                break;
            case CompleteMode.Social:
                if (!String.IsNullOrEmpty(user_pair_uuid))
                    stringFormFields.Add(new FormField("user_pair_uuid", user_pair_uuid));
                // bool.ToString gives "True" or "False", with a capital first letter.
                stringFormFields.Add(new FormField("hard_mode", hardMode.ToString()));
                break;
        }
        // With no languageCode given, the language currently active in LanguagesManager is sent.
        if (languageCode == null) languageCode = LanguagesManager.main.GetActualLanguageUniversalCode();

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

        if (WebCommunicationManager.main.debugLogWebCalls) Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);

        if (WebCommunicationManager.main.debugLogWebCalls) Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        JSONNode returnJSONData;

        returnJSONData = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        lastSelderexLoginAskerData = new SelderexLoginAskerData();
        lastSelderexLoginAskerDataResponseCode = CompleteSocialProfileResponseCode.None;
        // A missing or non-boolean result leaves result false, which skips parsing oauths and
        // users.
        bool.TryParse(returnJSONData["result"], out lastSelderexLoginAskerData.result);
        if (lastSelderexLoginAskerData.result)
        {
            lastSelderexLoginAskerData.oauths = new List<string>();
            // The primary oauth comes first, followed by each entry of other_oauths.
            lastSelderexLoginAskerData.oauths.Add(returnJSONData["oauth"]);
            foreach (JSONNode oauth in returnJSONData["other_oauths"].AsArray)
            {
                lastSelderexLoginAskerData.oauths.Add(oauth);
            }

            lastSelderexLoginAskerData.userDataList = new List<ProfileSelderexUserData>();
            ProfileSelderexUserData tmpud = new ProfileSelderexUserData();
            tmpud.ParseJson(returnJSONData["user"]);
            // The main user is always at index 0; other_users are appended only when that key is
            // present.
            lastSelderexLoginAskerData.userDataList.Add(tmpud);
            if (returnJSONData.HasKey("other_users"))
            {
                foreach (JSONNode usernode in returnJSONData["other_users"].AsArray)
                {
                    ProfileSelderexUserData tmpud2 = new ProfileSelderexUserData();
                    tmpud2.ParseJson(usernode);
                    lastSelderexLoginAskerData.userDataList.Add(tmpud2);
                }
            }


        }
        // result_code and message are read for failure replies as well as successful ones.
        lastSelderexLoginAskerDataResponseCode = (CompleteSocialProfileResponseCode)returnJSONData["result_code"].AsInt;
        lastSelderexLoginAskerData.message = returnJSONData["message"];
        LastDataRecivedChanged.Invoke(true);
        // Released only after listeners have read the new data.
        WebCommunicationObjectNoLongerNeeded();
    }
    protected override void OnWebCommunicationObjectWaiting()
    {
    }
    protected override void OnWebCommunicationError()
    {
        // The data is replaced with an empty object, while the response code keeps its previous
        // value.
        lastSelderexLoginAskerData = new SelderexLoginAskerData();
        LastDataRecivedChanged.Invoke(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }

}
