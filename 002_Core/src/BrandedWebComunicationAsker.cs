/*
 * Extends SimpleWebCommunicationAsker so that the request URL and default headers come from a
 * server service configuration supplied by ServerServiceCenterProvider. A set of boolean mode
 * flags picks the base URL and the header pair; each public SetSelderexDefaut* setter raises one
 * flag and rebuilds. SetSelderexDefautUrls checks the flags in a fixed priority order. Start
 * builds the URL only if nothing has set it yet, as tracked by settedOnce. Every Download first
 * adds an Authorization header, version and platform fields and some headers. Error responses that
 * carry a body are logged.
 */
using LorlaRo.Common;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using static IBrandDependence;

public class BrandedWebComunicationAsker : SimpleWebCommunicationAsker, IBrandDependence
{
    /// <summary>
    /// An empty list allows any service; otherwise a service not in the list is replaced by
    /// fallbackServerService.
    /// </summary>
    [SerializeField] public List<ServerService> allowedServices = new List<ServerService>();

    [Header("SelderexWebComunicationAsker")]
    public bool setDefautPWSApi = true;
    public bool setDefaultHeader = true;
    [Header("ServerService")]
    [SerializeField] protected ServerService serverService;
    /// <summary>
    /// When true, SetSelderexDefautUrls and UpdateBrandConfiguration keep the current serverService
    /// instead of taking the provider's main service.
    /// </summary>
    [SerializeField] protected bool lockServerService;
    [SerializeField] protected ServerService fallbackServerService;

    /// <summary>
    /// When set, Download adds an Authorization header from the user's oauth token, if that token
    /// is non-empty.
    /// </summary>
    [SerializeField] protected bool autoSetAutorization = true;
    /// <summary>
    /// When set, every Download appends the version and platform form fields and the version and
    /// websocket headers.
    /// </summary>
    [SerializeField] protected bool setDefaultFieldAuto = true;
    public string endPoint = "";
    /// <summary>
    /// These flags are consulted only when both PWS flags are false, in this order: NWS, MWS, MWS
    /// upload, ParlAI, Cluster.
    /// </summary>
    public bool setDefautNWSApi = false;
    public bool setDefautMWSApi = false;
    public bool setDefautPWSApiAndNWSAuth = false;
    public bool setDefautMWSUploadApi = false;
    public bool setSelderexDefautUrlParlAI = false;
    public bool setSelderexDefautUrlCluster = false;

    /// <summary>
    /// Set by every URL-building path, including CleanUrl and SetCustomUrl; once true, Start no
    /// longer applies the defaults.
    /// </summary>
    protected bool settedOnce = false;

    [Header("Editor")]
    public bool showJson;
    protected string jsonResult;

    protected override void OnValidate()
    {
        base.OnValidate();
    }

    protected new void Start()
    {
        // Skipping this when settedOnce is true keeps a URL set earlier, for example in Awake,
        // from being overwritten.
        if (!settedOnce)
        {
            SetSelderexDefautUrls();
        }
        base.Start();
    }

    public virtual void SetSelderexDefautUrls(ServerService serverService)
    {
        // Example: with allowedServices holding only A, asking for B stores fallbackServerService.
        // The service is then locked, so later rebuilds and brand updates keep it.
        this.serverService = (allowedServices.Count == 0 || allowedServices.Contains(serverService)) ? serverService : fallbackServerService;
        this.lockServerService = true;
        SetSelderexDefautUrls();
    }

    public virtual void SetSelderexDefautUrls()
    {
        // When unlocked, the provider's main service is taken and then filtered through
        // allowedServices.
        if (!lockServerService)
        {
            var test = SingletonOver<ServerServiceCenterProvider>.Main.GetMainServerServiceType();
            if (allowedServices.Count == 0)
            {
                this.serverService = test;
            }
            else
            {
                this.serverService = allowedServices.Contains(test) ? test : fallbackServerService;
            }
        }
        // This local holds the configuration for the selected service; this.serverService is still
        // the selection itself, and it is the value written into the destination header.
        var serverService = SingletonOver<ServerServiceCenterProvider>.Main.GetServerService(this.serverService);
        string destinationKey = serverService.DestinationHeaderKey;
        // PWS wins over every other mode; the combined PWS-plus-NWS flag reuses the PWS URL and
        // PWS header pair.
        if (setDefautPWSApi || setDefautPWSApiAndNWSAuth)
        {
            url = serverService.APIpwsURL + endPoint;
            string key = serverService.PWSHeaderKey;
            string keyValue = serverService.PWSHeaderValue;
            // The headers are replaced, not merged: the key pair plus a destination header
            // carrying the service name in lower case.
            if (setDefaultHeader)
            {
                headers.Clear();
                headers.Add(new UWRHeaderField(key, keyValue));
                headers.Add(new UWRHeaderField(destinationKey, this.serverService.ToString().ToLower()));
            }

            // The NWS auth header is added even when setDefaultHeader is false; in that case it
            // goes on top of whatever headers already exist.
            if (setDefautPWSApiAndNWSAuth)
            {
                string keyNwsAuth = serverService.NWSHeaderKey;
                string keyValueNwsAuth = serverService.NWSHeaderValue;
                headers.Add(new UWRHeaderField(keyNwsAuth, keyValueNwsAuth));
            }
        }
        else if (setDefautNWSApi)
        {
            url = serverService.APINwsURL + endPoint;
            string key = serverService.NWSHeaderKey;
            string keyValue = serverService.NWSHeaderValue;
            if (setDefaultHeader)
            {
                headers.Clear();
                headers.Add(new UWRHeaderField(key, keyValue));
                headers.Add(new UWRHeaderField(destinationKey, this.serverService.ToString().ToLower()));
            }
        }
        else if (setDefautMWSApi)
        {
            url = serverService.APImwsURL + endPoint;
            string key = serverService.MWSHeaderKey;
            string keyValue = serverService.MWSHeaderValue;
            if (setDefaultHeader)
            {
                headers.Clear();
                headers.Add(new UWRHeaderField(key, keyValue));
                headers.Add(new UWRHeaderField(destinationKey, this.serverService.ToString().ToLower()));
            }
        }
        else if (setDefautMWSUploadApi)
        {
            url = serverService.APIUploadMwsURL + endPoint;
            string key = serverService.MWSHeaderKey;
            string keyValue = serverService.MWSHeaderValue;
            if (setDefaultHeader)
            {
                headers.Clear();
                headers.Add(new UWRHeaderField(key, keyValue));
                headers.Add(new UWRHeaderField(destinationKey, this.serverService.ToString().ToLower()));
            }
        }
        else if (setSelderexDefautUrlParlAI)
        {
            url = serverService.ParlAIServiceURL + endPoint;
            string key = serverService.PWSHeaderKey;
            string keyValue = serverService.PWSHeaderValue;
            if (setDefaultHeader)
            {
                headers.Clear();
                headers.Add(new UWRHeaderField(key, keyValue));
                headers.Add(new UWRHeaderField(destinationKey, this.serverService.ToString().ToLower()));
            }
        }
        else if (setSelderexDefautUrlCluster)
        {
            url = serverService.ClusterServiceURL + endPoint;
            string key = serverService.PWSHeaderKey;
            string keyValue = serverService.PWSHeaderValue;
            if (setDefaultHeader)
            {
                headers.Clear();
                headers.Add(new UWRHeaderField(key, keyValue));
                headers.Add(new UWRHeaderField(destinationKey, this.serverService.ToString().ToLower()));
            }
        }

        // This is set even when no mode flag matched, in which case url keeps its previous value.
        settedOnce = true;
    }

    /// <summary>
    /// CleanUrl does not touch setDefautPWSApiAndNWSAuth, so that flag is cleared here. One slash
    /// is added if missing. Example: base "abc" with endPoint "user/barone" gives
    /// "abc/user/barone".
    /// </summary>
    protected void SetCustomUrl(string baseUrl)
    {
        setDefautPWSApi = false;
        setDefautPWSApiAndNWSAuth = false;
        CleanUrl();
        if (!baseUrl.EndsWith("/"))
        {
            baseUrl += "/";
        }
        url = baseUrl + endPoint;

        settedOnce = true;
    }

    /// <summary>
    /// Every other flag, both PWS flags included, is cleared so that the MWS branch is the one
    /// reached in the priority order.
    /// </summary>
    public void SetSelderexDefautUrlsMWS()
    {
        setDefautPWSApi = false;
        setDefautPWSApiAndNWSAuth = false;
        setDefautNWSApi = false;
        setDefautMWSApi = true;
        setDefautMWSUploadApi = false;
        setSelderexDefautUrlParlAI = false;
        setSelderexDefautUrlCluster = false;
        SetSelderexDefautUrls();
    }

    /// <summary>
    /// Like the MWS setter, this clears every other flag so the NWS branch is chosen.
    /// </summary>
    public void SetSelderexDefautUrlsNWS()
    {
        setDefautPWSApi = false;
        setDefautPWSApiAndNWSAuth = false;
        setDefautNWSApi = true;
        setDefautMWSApi = false;
        setDefautMWSUploadApi = false;
        setSelderexDefautUrlParlAI = false;
        setSelderexDefautUrlCluster = false;
        SetSelderexDefautUrls();
    }

    /// <summary>
    /// This setter does not clear setDefautPWSApiAndNWSAuth, so a set flag keeps the NWS auth
    /// header; the other mode setters clear it.
    /// </summary>
    public void SetSelderexDefautUrlsPWS()
    {
        setDefautPWSApi = true;
        setDefautNWSApi = false;
        setDefautMWSApi = false;
        setDefautMWSUploadApi = false;
        setSelderexDefautUrlParlAI = false;
        setSelderexDefautUrlCluster = false;
        SetSelderexDefautUrls();
    }

    /// <summary>
    /// This clears every other flag so the MWS upload branch, which uses the MWS header pair, is
    /// chosen.
    /// </summary>
    public void SetSelderexDefautUrlsMWSUpload()
    {
        setDefautPWSApi = false;
        setDefautPWSApiAndNWSAuth = false;
        setDefautNWSApi = false;
        setDefautMWSApi = false;
        setDefautMWSUploadApi = true;
        setSelderexDefautUrlParlAI = false;
        setSelderexDefautUrlCluster = false;
        SetSelderexDefautUrls();
    }

    /// <summary>
    /// The ParlAI branch uses the PWS header pair with the ParlAI base URL.
    /// </summary>
    public void SetSelderexDefautUrlParlAI()
    {
        setDefautPWSApi = false;
        setDefautPWSApiAndNWSAuth = false;
        setDefautNWSApi = false;
        setDefautMWSApi = false;
        setDefautMWSUploadApi = false;
        setSelderexDefautUrlParlAI = true;
        setSelderexDefautUrlCluster = false;
        SetSelderexDefautUrls();
    }

    /// <summary>
    /// The Cluster branch also uses the PWS header pair, here with the Cluster base URL.
    /// </summary>
    public void SetSelderexDefautUrlCluster()
    {
        setDefautPWSApi = false;
        setDefautPWSApiAndNWSAuth = false;
        setDefautNWSApi = false;
        setDefautMWSApi = false;
        setDefautMWSUploadApi = false;
        setSelderexDefautUrlParlAI = false;
        setSelderexDefautUrlCluster = true;
        SetSelderexDefautUrls();
    }

    /// <summary>
    /// This leaves setDefautPWSApiAndNWSAuth as it is, so a later SetSelderexDefautUrls can still
    /// take the PWS branch. Setting settedOnce stops Start from restoring the defaults.
    /// </summary>
    public void CleanUrl()
    {
        setDefautPWSApi = false;
        setDefautNWSApi = false;
        setDefautMWSApi = false;
        setDefautMWSUploadApi = false;
        setSelderexDefautUrlParlAI = false;
        setSelderexDefautUrlCluster = false;
        headers.Clear();
        url = "";
        settedOnce = true;
    }

    protected override void OnWebCommunicationFinished()
    {
        base.OnWebCommunicationFinished();
    }
    protected override void OnWebCommunicationError()
    {
        // Logging happens only when a request exists and its body has non-whitespace text; the
        // base error handling runs either way.
        if (WebCommunicationObject.UWRHelper.IsRequestNotNull && WebCommunicationObject.UWRHelper.RequestDownloadedText != null && WebCommunicationObject.UWRHelper.RequestDownloadedText.Trim() != "")
        {
            Debug.LogError("Error URL = " + WebCommunicationObject.URL + " Downloaded Text = " + WebCommunicationObject.UWRHelper.RequestDownloadedText);
        }
        base.OnWebCommunicationError();
    }

    protected void SetAuthorizationHeader(string oauthToken)
    {
        // Only the first matching header is removed. The loop stops right after Remove, because
        // going on enumerating a modified list would throw. The new value is then appended at the
        // end.
        foreach (var item in headers)
        {
            if (item.fieldKey == "Authorization")
            {
                headers.Remove(item);
                break;
            }
        }
        headers.Add(new UWRHeaderField("Authorization", oauthToken));
    }

    protected void SetSecurityHeader(string token)
    {
        // This uses the same remove-then-append pattern as SetAuthorizationHeader, keyed on
        // "x-security-key".
        foreach (var item in headers)
        {
            if (item.fieldKey == "x-security-key")
            {
                headers.Remove(item);
                break;
            }
        }
        headers.Add(new UWRHeaderField("x-security-key", token));
    }


    protected override void Download(bool forceReset = true)
    {
        // An empty token adds nothing and leaves any Authorization header from an earlier call in
        // place.
        if (autoSetAutorization && !string.IsNullOrEmpty(UserManager.main.UserData.oauthToken))
        {
            SetAuthorizationHeader(UserManager.main.UserData.oauthToken);
        }
        if (setDefaultFieldAuto)
        {
            // The fields are appended, not replaced, so callers clear stringFormFields before each
            // request; otherwise copies would build up.
            stringFormFields.Add(new FormField("version", Application.version));
            stringFormFields.Add(new FormField("platform", SingletonOver<AppSettingManager>.Main.PlatformBuild.ToString()));
            // The websocket headers are sent only when the info manager exists and the matching
            // flag is true.
            if (SingletonOver<OverBaseInfoManager>.Main != null && SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.webSystemData.useWebSocketSystem)
                AddHeaders(new UWRHeaderField("use_websocket_system", SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.webSystemData.useWebSocketSystem.ToString()), true);

            if (SingletonOver<OverBaseInfoManager>.Main != null && SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.webSystemData.useWebSocketSystemInEvent)
                AddHeaders(new UWRHeaderField("use_websocket_system_in_event", SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.webSystemData.useWebSocketSystemInEvent.ToString()), true);
        
            AddHeaders(new UWRHeaderField("x-version-app", Application.version), true);
        }
        base.Download(forceReset);
    }

    /// <summary>
    /// Changes the service only for scene instances that are not locked, and does not rebuild the
    /// URL; SetSelderexDefautUrls must run again for it to take effect.
    /// </summary>
    public virtual void UpdateBrandConfiguration(BrandBuild brandBuild)
    {
        try
        {
            // The catch below logs the exception and swallows it, so a failure here leaves
            // serverService unchanged.
            if (gameObject != null && !gameObject.IsAPrefabNotInScene() && !lockServerService)
            {
                this.serverService = ServerServiceCenterProvider.BrandBuildToMainServerService(brandBuild);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ERRORE GESTITO MA CONTROLLA " + e.Message);
        }
    }
}
