/*
 * Persistent singleton that gets a marketplace token from MarketplacePWSTokenAsker and opens web
 * pages with that token in the query string. Each opening coroutine waits one frame and runs
 * AskForAMarketplacePWSTokenCoroutine to its end, with a lambda that copies the result into
 * locals. It then builds a GET URL with UWRHelper.GetUrlGet. Without a token it opens a URL
 * without one, or reports failure through a callback. Both Ask coroutines stop their asker,
 * subscribe a one-shot handler, start the download, poll each frame until the handler fires, then
 * call back and may show an error dialog.
 */
using LorlaRo.Common;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarketplaceManager : MonoBehaviour
{
    public enum ProfileTab
    {
        None = 0,
        MappingsRewards = 1,
    }

    /// <summary>
    /// Set by the first instance to reach Awake; every later instance destroys its own GameObject.
    /// </summary>
    public static MarketplaceManager main;

    public MarketplacePWSTokenAsker marketplaceTokenAsker;
    public MarketplaceLoginTokenAsker marketplaceLoginTokenAsker;

    private NestableCoroutine nestableCoroutine;

    protected void Awake()
    {
        if (main == null)
        {
            main = this;
            // The object is detached first because DontDestroyOnLoad only applies to root objects.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            //If Main is not this delete yourself
            Destroy(gameObject);
            return;
        }
    }

    public void OpendLandInSite(string hexId, string intId)
    {
        StartCoroutine(OpendLandInSiteCoroutine(hexId, intId));
    }

    /// <summary>
    /// intId is used only in the token URL and hexId only in the fallback URL.
    /// </summary>
    public IEnumerator OpendLandInSiteCoroutine(string hexId, string intId)
    {
        yield return null;
        bool allOk = false;
        MarketplaceTokenAskerData lastTokenDataRecived = new MarketplaceTokenAskerData();
        // The lambda writes captured locals, so the results can be read here after the nested
        // coroutine has finished.
        System.Action<bool, MarketplaceTokenAskerData> f = (resultEvent, marketplaceTokenAskerData) => { allOk = resultEvent; lastTokenDataRecived = marketplaceTokenAskerData; };
        yield return StartCoroutine(AskForAMarketplacePWSTokenCoroutine(f, false));
        // Both are needed: allOk means the request completed, and result means a non-empty
        // auth_token came back.
        if (allOk && lastTokenDataRecived.result)
        {
            string url = ServerServiceCenterProvider.MainServerService.MarketplaceURL + "/lands/" + intId;
            List<FormField> formFields = new List<FormField>();

            formFields.Clear();
            formFields.Add(new FormField("login-token", lastTokenDataRecived.auth_token));
            formFields.Add(new FormField("action", "map-land"));
            formFields.Add(new FormField("connect-wallet", "false"));

            Application.OpenURL(UWRHelper.GetUrlGet(url, formFields));
        }
        else
        {
            // Without a token, the public map page for the hex id is opened instead.
            Application.OpenURL("https://marketplace.example/map/land/" + hexId);
        }
    }

    public void OpenLoggedAccountOnMarketplace(System.Action<bool, string> callback, ProfileTab profileTab = ProfileTab.None)
    {
        StartCoroutine(OpenLoggedAccountOnMarketplaceCoroutine(callback, profileTab));
    }

    protected IEnumerator OpenLoggedAccountOnMarketplaceCoroutine(System.Action<bool, string> callback, ProfileTab profileTab)
    {
        yield return null;
        bool allOk = false;
        MarketplaceTokenAskerData lastTokenDataRecived = new MarketplaceTokenAskerData();
        System.Action<bool, MarketplaceTokenAskerData> f = (resultEvent, marketplaceTokenAskerData) => { allOk = resultEvent; lastTokenDataRecived = marketplaceTokenAskerData; };
        yield return StartCoroutine(AskForAMarketplacePWSTokenCoroutine(f, false));
        if (allOk && lastTokenDataRecived.result)
        {
            string url = ServerServiceCenterProvider.MainServerService.MarketplaceURL + "login-token";
            List<FormField> formFields = new List<FormField>();

            formFields.Clear();
            formFields.Add(new FormField("action", "profile"));
            formFields.Add(new FormField("token", lastTokenDataRecived.auth_token));
            formFields.Add(new FormField("connect-wallet", "false"));
            if (profileTab == ProfileTab.MappingsRewards)
            {
                formFields.Add(new FormField("profile-tab", "mappings-rewards"));
            }
            // The optional profile-tab field is added only for MappingsRewards.
            string urlComplete = UWRHelper.GetUrlGet(url, formFields);
            Application.OpenURL(urlComplete);
            // The callback reports success only after the URL has been handed to the OS.
            callback.Invoke(true, "");
        }
        else
        {
            // On failure the message comes from the asker's latest data, which is reset to
            // defaults when the request errors.
            callback.Invoke(false, lastTokenDataRecived.message);
        }
    }

    public void AskForAMarketplacePWSToken(System.Action<bool, MarketplaceTokenAskerData> callback, bool showErrorPopUp)
    {
        StartCoroutine(AskForAMarketplacePWSTokenCoroutine(callback, showErrorPopUp));
    }



    public IEnumerator AskForAMarketplacePWSTokenCoroutine(System.Action<bool, MarketplaceTokenAskerData> callback, bool showErrorPopUp)
    {
        marketplaceTokenAsker.Stop();
        bool done = false;
        bool allOk = false;
        System.Action<bool> callbackEvent = null;
        // The handler is declared as null first so the lambda can unsubscribe itself. It therefore
        // runs once per request.
        callbackEvent = (resultEvent) => { done = true; allOk = resultEvent; marketplaceTokenAsker.LastDataRecivedChanged -= callbackEvent; };
        marketplaceTokenAsker.LastDataRecivedChanged += callbackEvent;
        marketplaceTokenAsker.Download(UserManager.main.UserData.oauthToken, UserManager.main.UserData.LoginType);
        // This polls once per frame, with no time limit, until the asker raises its event.
        while (!done)
        {
            yield return null;
        }

        // The callback runs before any dialog. It gets the asker's stored data, not a copy.
        callback(allOk, marketplaceTokenAsker.lastDataRecived);
        if (showErrorPopUp)
        {
            // A dialog appears on either kind of failure. The server's message is preferred;
            // otherwise a localized generic error is shown.
            if (!allOk || !marketplaceTokenAsker.lastDataRecived.result)
            {
                if (!string.IsNullOrEmpty(marketplaceTokenAsker.lastDataRecived.message))
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(marketplaceTokenAsker.lastDataRecived.message, null, null, false, false, false, true, false, null, true, DialogsStringKey.Title_Message);
                }
                else
                {
                    var overID = GenericStringKeyData.GetOneNew(this, GenericStringKey.AnErrorOccurred);
                    UserInterfaceBridge.OpenSimpleDialogPopUp(LocalizedStringsManager.main.GetString(overID), null, null, false, false, false, true, false, null, true, DialogsStringKey.Title_Error);
                }
            }
        }
        yield return null;
    }

    public void AskForAMarketplaceLoginToken(string token, System.Action<bool, MarketplaceLoginTokenAskerData> callback, bool showErrorPopUp)
    {
        StartCoroutine(AskForAMarketplaceLoginTokenCoroutine(token, callback, showErrorPopUp));
    }

    /// <summary>
    /// This follows the same one-shot wait pattern as the PWS token coroutine, here with the
    /// login-token asker, and it has no final frame yield.
    /// </summary>
    public IEnumerator AskForAMarketplaceLoginTokenCoroutine(string token, System.Action<bool, MarketplaceLoginTokenAskerData> callback, bool showErrorPopUp)
    {
        marketplaceLoginTokenAsker.Stop();
        bool done = false;
        bool allOk = false;
        System.Action<bool> callbackEvent = null;
        callbackEvent = (resultEvent) => { done = true; allOk = resultEvent; marketplaceLoginTokenAsker.LastDataRecivedChanged -= callbackEvent; };
        marketplaceLoginTokenAsker.LastDataRecivedChanged += callbackEvent;
        marketplaceLoginTokenAsker.Download(token);
        while (!done)
        {
            yield return null;
        }

        callback(allOk, marketplaceLoginTokenAsker.lastDataRecived);
        if (showErrorPopUp)
        {
            if (!allOk || !marketplaceLoginTokenAsker.lastDataRecived.result)
            {
                if (!string.IsNullOrEmpty(marketplaceLoginTokenAsker.lastDataRecived.message))
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(marketplaceLoginTokenAsker.lastDataRecived.message, null, null, false, false, false, true, false, null, true, DialogsStringKey.Title_Message);
                }
                else
                {
                    var overID = GenericStringKeyData.GetOneNew(this, GenericStringKey.AnErrorOccurred);
                    UserInterfaceBridge.OpenSimpleDialogPopUp(LocalizedStringsManager.main.GetString(overID), null, null, false, false, false, true, false, null, true, DialogsStringKey.Title_Error);
                }
            }
        }
    }

    public void OpenExternalURLWithLogin(string url, bool inAppBrowser, string title = "")
    {
        StartCoroutine(OpenExternalURLWithLoginCoroutine(url, inAppBrowser, title));
    }
    /// <summary>
    /// With a token, the URL gets a login-token query field; without one, it is opened unchanged.
    /// In both cases the in-app browser is tried when asked for, and the URL goes to the OS when
    /// that attempt returns false.
    /// </summary>
    private IEnumerator OpenExternalURLWithLoginCoroutine(string url, bool inAppBrowser, string title)
    {
        yield return null;
        bool allOk = false;
        MarketplaceTokenAskerData lastTokenDataRecived = new MarketplaceTokenAskerData();
        System.Action<bool, MarketplaceTokenAskerData> f = (resultEvent, marketplaceTokenAskerData) => { allOk = resultEvent; lastTokenDataRecived = marketplaceTokenAskerData; };
        yield return StartCoroutine(AskForAMarketplacePWSTokenCoroutine(f, false));
        if (allOk && lastTokenDataRecived.result)
        {
            List<FormField> formFields = new List<FormField>();

            formFields.Clear();
            formFields.Add(new FormField("login-token", lastTokenDataRecived.auth_token));

            url = UWRHelper.GetUrlGet(url, formFields);

            if (!inAppBrowser)
                Application.OpenURL(url);
            else
            {
                if (!BrowserInAppBridge.TryOpenInAppBrowser(url, title))
                    Application.OpenURL(url);
            }
        }
        else
        {
            if (!inAppBrowser)
                Application.OpenURL(url);
            else
            {
                if (!BrowserInAppBridge.TryOpenInAppBrowser(url, title))
                    Application.OpenURL(url);
            }
        }
    }
}
