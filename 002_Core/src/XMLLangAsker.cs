/*
 * Asks the localization endpoint about the language asset for a brand, language and app version,
 * and parses the reply into XMLLangAskerData. After parsing it raises LastDataRecivedChanged with
 * true. On error it raises it with false and empty data. Requests are limited to three services,
 * with one of them as the fallback.
 */
using System;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class XMLLangAsker : BrandedWebComunicationAsker
{
    [Header("XMLLangAsker")]
    [SerializeField]
    public XMLLangAskerData lastDataRecived;

    public event Action<bool> LastDataRecivedChanged = delegate { };

    private void Awake()
    {
        endPoint = "localization";
        id = "XMLLangAsker";
        allowedServices = new System.Collections.Generic.List<ServerService> { ServerService.SELDEREX, ServerService.UWAY, ServerService.P4R };

        fallbackServerService = ServerService.SELDEREX;
    }

    public void Download(string appVersion, BrandBuild brand, Language language)
    {
        stringFormFields.Clear();

        stringFormFields.Add(new FormField("app_brand", brand.ToString().ToLower()));
        // Language.None falls back to English.
        if (language == Language.None)
        {
            language = Language.En;
        }
        stringFormFields.Add(new FormField("lang", language.ToString().ToLower()));

        // Only null is replaced by the build's version; an empty string is sent unchanged.
        if (appVersion == null)
        {
            appVersion = Application.version;
        }
        stringFormFields.Add(new FormField("app_version", appVersion));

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
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedData.Length);
        if (WebCommunicationManager.main.debugLogWebCalls)
            Debug.Log(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        JSONNode root = JSONNode.Parse(WebCommunicationObject.UWRHelper.RequestDownloadedText);

        #region PARSE JSONNode
        JSONNode resultNode = root["result"];
        lastDataRecived = new XMLLangAskerData();
        // bool.TryParse accepts "true" or "false" in any case and leaves false for anything else.
        // The check below uses SimpleJSON's own bool conversion instead.
        bool.TryParse(resultNode, out lastDataRecived.result);

        if (resultNode)
        {
            JSONNode assetNode = root["asset"];
            lastDataRecived.version = assetNode["version"];

            string brandString = assetNode["brand"];
            // The value is uppercased to match the enum names; Enum.Parse throws if nothing
            // matches.
            lastDataRecived.brand = (BrandBuild)Enum.Parse(typeof(BrandBuild), brandString.ToUpper());

            string languageString = assetNode["lang"];
            TextInfo ti = (new CultureInfo("en-US", false)).TextInfo;
            // Title case turns "en" into "En", matching Language.En; an unknown value throws.
            lastDataRecived.language = (Language)Enum.Parse(typeof(Language), ti.ToTitleCase(languageString.ToLower()));

            lastDataRecived.downloadUrl = assetNode["file_url"];
            lastDataRecived.others = assetNode["others"];
            // If parsing fails, updated_at is left as DateTime.MinValue.
            DateTime.TryParse(assetNode["updated_at"], out lastDataRecived.updated_at);
        }

        // The message is read whatever the result is.
        lastDataRecived.message = root["message"];

        LastDataRecivedChanged(true);
        WebCommunicationObjectNoLongerNeeded();
        #endregion
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
    }

    protected override void OnWebCommunicationError()
    {
        lastDataRecived = new XMLLangAskerData();

        LastDataRecivedChanged(false);

        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
