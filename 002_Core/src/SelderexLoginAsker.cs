/*
 * Sends the login form and turns the reply into a SelderexLoginAskerData. Download fills
 * stringFormFields according to the login type and starts the base request. The finished and error
 * overrides each build a fresh data object, raise LastDataRecivedChanged and then release the web
 * communication object. ProfileSelderexUserData is the per-user record parsed from the login
 * reply.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;
using UnityEngine.Networking;
using LorlaRo.Common;

/// <summary>
/// Login request against the "user/auth/login" endpoint. Callers listen to LastDataRecivedChanged
/// and then read lastSelderexLoginAskerData, which is replaced on every completed or failed call.
/// </summary>
public class SelderexLoginAsker : BrandedWebComunicationAsker
{
    public SelderexLoginAskerData lastSelderexLoginAskerData;

    /// <summary>
    /// Starting with an empty handler lets the class raise the event without a null check, even
    /// when nobody has subscribed.
    /// </summary>
    public event Action<bool> LastDataRecivedChanged = (s) => { };

    protected void Awake()
    {
        UWRType = UWRType.POST;
        endPoint = "user/auth/login";
        id = "SelderexLoginAsker";

        SetSelderexDefautUrlsPWS();
    }

    public void Download(string oauth, LoginType loginType, string email = null, string password = null, string public_name = null, string languageCode = null,
        string public_address = null, string nonce = null, string signed_nonce = null, bool is_unauth_user =false,
        string temp_public_name = null)
    {
        // Fields from a previous call are dropped, so each request carries only what this call
        // adds.
        stringFormFields.Clear();

        stringFormFields.Add(new FormField("oauth_provider", 
            loginType == LoginType.Selderex ? LoginType.Selderex.GetLoginTypeString() : loginType.GetLoginTypeString()));

        var isBroadcasterApp = SingletonOver<AppSettingManager>.Main.PlatformBuild == PlatformBuild.SelderexLiveBroadcaster;

        stringFormFields.Add(new FormField("is_broadcaster", isBroadcasterApp.ToString()));
        stringFormFields.Add(new FormField("device_id", SystemInfo.deviceUniqueIdentifier));

        // Each branch adds only the non-empty arguments it uses; null or empty values are left out
        // of the form rather than sent blank.
        switch (loginType)
        {
            // For Metamask, the oauth argument is the value sent as public_address.
            case LoginType.Metamask:
                if (!string.IsNullOrEmpty(oauth))
                    stringFormFields.Add(new FormField("public_address", oauth));
                if (!string.IsNullOrEmpty(nonce))
                    stringFormFields.Add(new FormField("nonce", nonce));
                if (!string.IsNullOrEmpty(signed_nonce))
                    stringFormFields.Add(new FormField("signed_nonce", signed_nonce));
                break;
            case LoginType.Metamask_Pairing:
                if (!string.IsNullOrEmpty(oauth))
                    stringFormFields.Add(new FormField("oauth", oauth));
                if (!string.IsNullOrEmpty(public_address))
                    stringFormFields.Add(new FormField("public_address", public_address));
                if (!string.IsNullOrEmpty(nonce))
                    stringFormFields.Add(new FormField("nonce", nonce));
                if (!string.IsNullOrEmpty(signed_nonce))
                    stringFormFields.Add(new FormField("signed_nonce", signed_nonce));
                break;
            case LoginType.NoLogin:
                stringFormFields.Add(new FormField("is_unauth_user", is_unauth_user.ToString()));
                break;
            case LoginType.Selderex:
                if (!string.IsNullOrEmpty(oauth))
                    stringFormFields.Add(new FormField("oauth", oauth));
                if (!string.IsNullOrEmpty(email))
                    stringFormFields.Add(new FormField("email", email));
                if (!string.IsNullOrEmpty(password))
                    stringFormFields.Add(new FormField("password", password));
                if (!string.IsNullOrEmpty(public_name))
                    stringFormFields.Add(new FormField("public_name", public_name));
                break;
            // Other login types send the same fields as Selderex, plus pairing_user_uuid when
            // is_unauth_user is set and the current user already has a uuid.
            default:
                if (is_unauth_user)
                {
                    if (!string.IsNullOrEmpty(UserManager.main.UserData.Uuid))
                        stringFormFields.Add(new FormField("pairing_user_uuid", UserManager.main.UserData.Uuid));
                }
                if (!string.IsNullOrEmpty(oauth))
                    stringFormFields.Add(new FormField("oauth", oauth));
                if (!string.IsNullOrEmpty(email))
                    stringFormFields.Add(new FormField("email", email));
                if (!string.IsNullOrEmpty(password))
                    stringFormFields.Add(new FormField("password", password));
                if (!string.IsNullOrEmpty(public_name))
                    stringFormFields.Add(new FormField("public_name", public_name));
                break;
        }

        if (!string.IsNullOrEmpty(temp_public_name))
        {
            stringFormFields.Add(new FormField("is_unauth_user", is_unauth_user.ToString()));
            stringFormFields.Add(new FormField("temp_public_name", temp_public_name));
        }

        // Only null falls back to the current language code; an empty string is sent as given.
        if (languageCode == null)
            languageCode = LanguagesManager.main.GetActualLanguageUniversalCode();

        stringFormFields.Add(new FormField("language", languageCode));

        // Hands the collected fields to the base request; its outcome arrives through the
        // overrides below.
        Download(true);
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }

    protected override void OnWebCommunicationFinished()
    { 
        base.OnWebCommunicationFinished();

        // Both logs run only when debugLogWebCalls is set: first the byte count, then the reply
        // text.
        if (WebCommunicationManager.main.debugLogWebCalls)
        {
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        }

        if (WebCommunicationManager.main.debugLogWebCalls)
        {
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);
        }
        
        JSONNode mainJsonNode = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        // A new object replaces the previous reply, so no oauths or users from an earlier call
        // survive.
        lastSelderexLoginAskerData = new SelderexLoginAskerData();

        // bool.TryParse accepts "true" or "false" in any letter case. A missing or other value
        // leaves result false, and oauths and userDataList then stay null.
        bool.TryParse(mainJsonNode["result"], out lastSelderexLoginAskerData.result);

        if (lastSelderexLoginAskerData.result)
        {
            // oauths starts with the main oauth, followed by each other_oauth entry in reply
            // order.
            lastSelderexLoginAskerData.oauths = new List<string>();
            lastSelderexLoginAskerData.oauths.Add(mainJsonNode["oauth"]);
            var otherOauths = mainJsonNode["other_oauth"].AsArray;
            foreach (JSONNode otherOauth in otherOauths)
            {
                lastSelderexLoginAskerData.oauths.Add(otherOauth);
            }

            // The main user is at index 0; paired users from other_users, when that key exists,
            // follow in reply order.
            lastSelderexLoginAskerData.userDataList = new List<ProfileSelderexUserData>();
            ProfileSelderexUserData mainUserData = new ProfileSelderexUserData();
            mainUserData.ParseJson(mainJsonNode["user"]);

            lastSelderexLoginAskerData.userDataList.Add(mainUserData);

            if (mainJsonNode.HasKey("other_users"))
            {
                var paringSelderexUsers = mainJsonNode["other_users"].AsArray;
                foreach (JSONNode selderexUserParing in paringSelderexUsers)
                {
                    ProfileSelderexUserData parringSelderexUserData = new ProfileSelderexUserData();
                    parringSelderexUserData.ParseJson(selderexUserParing);
                    lastSelderexLoginAskerData.userDataList.Add(parringSelderexUserData);
                }
            }
        }

       
        // The message is read whether or not result is true.
        lastSelderexLoginAskerData.message = mainJsonNode["message"];

        // True here means the call completed, not that login succeeded, so listeners must check
        // result. The object is released only after the listeners have run.
        LastDataRecivedChanged(true);
        WebCommunicationObjectNoLongerNeeded();
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        // The data is reset first, so a failed call never leaves the previous reply in place.
        // error, error_code and message stay unset unless the request returned a body.
        lastSelderexLoginAskerData = new SelderexLoginAskerData();

        if ((WebCommunicationObject.UWRHelper.IsRequestNotNull
            && WebCommunicationObject.UWRHelper.RequestDownloadedText != null))
        {
            var uwrDownloadHandler = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

            if (uwrDownloadHandler!=null)
            {
                lastSelderexLoginAskerData.error = uwrDownloadHandler["error"];
                lastSelderexLoginAskerData.error_code = uwrDownloadHandler["error_code"];
                lastSelderexLoginAskerData.message = uwrDownloadHandler["message"];
            }
        }

        // Listeners get false and can read the error fields filled above; the base error handling
        // and the release follow.
        LastDataRecivedChanged(false);

        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}

/// <summary>
/// Profile of one user in a login or profile reply: the embedded SelderexUserData plus account
/// flags, balances and bound social logins.
/// </summary>
[Serializable]
public struct ProfileSelderexUserData
{
    public SelderexUserData userData;
    public bool has_been_paired;
    public string paired_wallet_public_address;
    public bool has_complete_account;
    public bool are_accepted_terms_Old;
    public bool termsAppLogin;
    public bool termsMapping;
    public int beta_tester;
    public bool is_guest;
    public string device_id;

    public BalanceData balanceData;

    public List<LoginType> boundSocials;

    public void ParseJson(JSONNode json)
    {
        // userData parses the same node, so the name, email and picture fields come from the top
        // level of the user object.
        userData.ParseJson(json);

        // beta_tester is assigned only when the key is present; otherwise it keeps its current
        // value, which is 0 for a new struct.
        if (json.HasKey("beta_tester"))
            beta_tester = json["beta_tester"];

        // Each flag read with bool.TryParse is false when the value is missing or is not a
        // true/false string; is_tmp marks the user as a guest.
        bool.TryParse(json["has_been_paired"], out has_been_paired);
        paired_wallet_public_address = json["public_address"];
        bool.TryParse(json["has_complete_account"], out has_complete_account);
        bool.TryParse(json["is_tmp"], out is_guest);

        device_id = json["device_id"];

        balanceData = new BalanceData();
        // float.TryParse uses the current culture's number format, and a failed parse leaves the
        // balance at 0.
        float.TryParse(json["balance"], out balanceData.balanceSum);
        float.TryParse(json["selderex_balance"], out balanceData.selderexManagedBalance);

        float.TryParse(json["treasure_balance"], out balanceData.treasure_balance);
        // The list gets one entry per true has_* flag, in the order Facebook, WeChat, Apple,
        // Google.
        boundSocials = new List<LoginType>();

        if (json["has_facebook"].AsBool)
        {
            boundSocials.Add(LoginType.Facebook);
        }
        if (json["has_wechat"].AsBool)
        {
            boundSocials.Add(LoginType.WeChat);
        }
        if (json["has_apple"].AsBool)
        {
            boundSocials.Add(LoginType.Apple);
        }
        if (json["has_google"].AsBool)
        {
            boundSocials.Add(LoginType.Google);
        }

        are_accepted_terms_Old = json["are_accepted_terms"];
        // A missing or empty value, or one that reads as 0, gives false; any other number, such as
        // 2, gives true.
        termsAppLogin = string.IsNullOrEmpty(json["terms_app_login"])||json["terms_app_login"].AsInt==0 ? false : true;
        termsMapping = string.IsNullOrEmpty(json["terms_mapping"]) || json["terms_mapping"].AsInt == 0 ? false : true;
    }
}
