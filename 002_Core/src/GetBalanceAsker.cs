/*
 * Fetches the user's balances with an OAuth token, provider and language, then parses three
 * balance figures from the JSON reply into a new BalanceData. LastGetBalanceDataChanged reports
 * true once the values are stored and false after a communication error, and both paths release
 * the communication object.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class GetBalanceAsker : BrandedWebComunicationAsker
{
    public event Action<bool> LastGetBalanceDataChanged = (s) => {  };

    [Header("WalletPresenceAsker")]
    public string lastHex_id;

    public BalanceData lastGetBalanceData;

    public void Download(LoginType loginType, string oauth_token, string languageCode = null)
    {
        // A request still in progress is released first, so the new call replaces it.
        if (AskStatus == WebCommunicationObjectAskerStatus.Asking)
        {
            WebCommunicationObjectNoLongerNeeded();
        }

        stringFormFields.Clear();
        stringFormFields.Add(new FormField("oauth", oauth_token));
        stringFormFields.Add(new FormField("oauth_provider", loginType.GetLoginTypeString()));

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
        lastGetBalanceData = new BalanceData();
        string xBalance = returnJSONData["balance"];
        float xBalanceF = 0;
        // A missing or unparsable value leaves 0, e.g. a reply without "balance" gives balanceSum
        // 0; parsing follows the current culture's number format.
        float.TryParse(xBalance, out xBalanceF);

        string xSELDEREXBalance = returnJSONData["selderex_balance"];
        float xSELDEREXBalanceF = 0;
        float.TryParse(xSELDEREXBalance, out xSELDEREXBalanceF);

        string xTreasureBalance = returnJSONData["treasure_balance"];
        float xTreasureBalanceF = 0;
        float.TryParse(xTreasureBalance, out xTreasureBalanceF);

        lastGetBalanceData.balanceSum = xBalanceF;
        lastGetBalanceData.selderexManagedBalance = xSELDEREXBalanceF;
        lastGetBalanceData.treasure_balance = xTreasureBalanceF;

        // Raised only after all three values are stored.
        LastGetBalanceDataChanged.Invoke(true);

        WebCommunicationObjectNoLongerNeeded();
    }
    protected override void OnWebCommunicationObjectWaiting()
    {
    }
    protected override void OnWebCommunicationError()
    {
        // On error listeners get an empty BalanceData and false before the base handler runs.
        lastGetBalanceData = new BalanceData();
        LastGetBalanceDataChanged.Invoke(false);
        base.OnWebCommunicationError();
        WebCommunicationObjectNoLongerNeeded();
    }
}
