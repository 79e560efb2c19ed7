/*
 * Holds the URLs and API header keys for one server service and picks production, staging, alpha
 * or dev variants from serialized flags. Awake registers the manager with the
 * ServerServiceCenterProvider singleton. Outside the editor, or when useStagingPrefsInEditor is
 * set, Awake also restores the staging and alpha flags from PlayerPrefs. OnDestroy removes the
 * registration again. ServicePrefix reads the provider's main service to decide a name prefix.
 */
using System;
using UnityEngine;
using LorlaRo.Common;

public struct ServicePrefix{
    /// <summary>
    /// Returns "stg_" when the main service uses staging or alpha and null otherwise, including
    /// when no provider exists; if a provider exists but holds no manager for the main service
    /// type, GetServerService throws.
    /// </summary>
    public static string Prefix
    {
        get
        {
            if (ServerServiceCenterProvider.MainServerService != null && ServerServiceCenterProvider.MainServerService.UseStagingOrAlphaAPI)
            {
                return "stg_";
            }
            return null;
        }
    }
}
public class ServerServiceCenterManager : MonoBehaviour
{
    // Server services
    #region Server Services
    [Header("ServerService")]
    [SerializeField, ReadOnly] protected ServerService _serverService;
    public bool forceMarketplaceStaging;
    
    [Header("URLs")]
    [SerializeField] private string _lastApkUrl = "https://assets.vendor.example/download/App_latest.apk";
    [SerializeField] private string _siteUrl = "https://www.vendor.example/";
    [SerializeField] private string _marketplaceURL = "http://marketplace.vendor.example/";

    [Header("URLs Staging")]
    [SerializeField] private string _marketplaceURLStaging = "https://marketplace-staging.vendor.example/";

    [Header("Staging")]
    [SerializeField] private bool _useStagingAPI;
    [SerializeField] private bool useStagingPrefsInEditor;

    [Space(10)]//Msw override
    [SerializeField] private bool _overrideMsw;
    [SerializeField] private bool _overrideMswUseStaging;

    [Header("API")]
    [SerializeField] private string _apiPwsURL = "";
    [SerializeField] private string _apiNwsURL = "";
    [SerializeField] private string _apiMwsURL = "";
    [SerializeField]private string _apiUploadMwsURL = "https://mws-upload.vendor.example/";

    [SerializeField] private string _assetsURL = "";

    [Header("API Staging")]
    [SerializeField] private string _apiPwsURLStaging = "";
    [SerializeField] private string _apiMwsURLStaging = "";
    [SerializeField]private string _apiUploadMwsURLStaging = "";

    [Header("API Alpha")]
    [SerializeField] private bool _useAlphaAPI;
    [SerializeField] private string _apiPwsURLAlpha = "";

    [Header("Asset URL Alpha")]
    public bool useDevAssets;
    [SerializeField] private string _assetsURLDev = "";

    [Header("Other Services")]
    [SerializeField]public string _parlAIServiceURL = "https://avatar.vendor.example/";
    [SerializeField] public string _clusterServiceURL = "https://clusters.vendor.example/";

    [Header("Other Services Alpha")]
    public bool useParlAIAlpha;
    [SerializeField] private string _parlAIServiceURLAlpha = "";
    public bool useClusterAlpha;
    [SerializeField] private string _parlClusterURLAlpha = "";

    #endregion API and URLs

    #region Other Services
    #endregion Other Services

    #region API Headers
    [Header("API")]
    protected readonly string selderexPWSHeaderKey = "x-api-key";
    protected readonly string selderexPWSHeaderValue = "YOUR_API_KEY";
    protected readonly string selderexNWSHeaderKey = "Authorization";
    protected readonly string selderexNWSHeaderValue = "YOUR_NWS_AUTH_TOKEN";
    protected readonly string selderexMWSHeaderKey = "x-api-key";
    protected readonly string selderexMWSHeaderValue = "YOUR_API_KEY";
    protected readonly string destinationHeaderKey = "destination";
    #endregion API Headers
    #region Properties
    public virtual ServerService ServerService => _serverService;

    public string LastApkUrl => _lastApkUrl;
    public string SiteUrl => _siteUrl;
    /// <summary>
    /// Staging, forceMarketplaceStaging and alpha all select the single staging marketplace URL;
    /// there is no separate alpha marketplace field.
    /// </summary>
    public string MarketplaceURL => _useStagingAPI || forceMarketplaceStaging || _useAlphaAPI ? _marketplaceURLStaging : _marketplaceURL;
    /// <summary>
    /// Staging takes precedence over alpha, so with both flags set the staging PWS URL is returned.
    /// </summary>
    public string APIpwsURL => _useStagingAPI ? _apiPwsURLStaging : _useAlphaAPI ? _apiPwsURLAlpha : _apiPwsURL;
    public string APINwsURL => _apiNwsURL;
    public string APImwsURL
    {
        get
        {
            // In the editor, _overrideMsw ignores the staging and alpha flags and lets
            // _overrideMswUseStaging alone choose between the staging and production MWS URLs.
            // Builds always use the flags, with alpha mapping to staging.
            if (Application.isEditor && _overrideMsw)
                return _overrideMswUseStaging ? _apiMwsURLStaging : _apiMwsURL;
            return _useStagingAPI || _useAlphaAPI ? _apiMwsURLStaging : _apiMwsURL;
        }
    }
    public string APIUploadMwsURL
    {
        get
        {
            // Same selection as APImwsURL, applied to the upload URLs.
            if (Application.isEditor && _overrideMsw)
                return _overrideMswUseStaging ? _apiUploadMwsURLStaging : _apiUploadMwsURL;
            return _useStagingAPI || _useAlphaAPI ? _apiUploadMwsURLStaging : _apiUploadMwsURL;
        }
    }
    /// <summary>
    /// Only useDevAssets switches AssetsURL; the staging and alpha flags do not affect it.
    /// </summary>
    public string AssetsURL => useDevAssets ? _assetsURLDev : _assetsURL;
    #endregion Advanced Properties
    #region ParlAI
    public string ParlAIServiceURL
    {
        get
        {
            // useParlAIAlpha swaps the ParlAI URL independently of the API flags.
            if (useParlAIAlpha) return _parlAIServiceURLAlpha;
            return _parlAIServiceURL;
        }
    }
    #endregion ParlAI
    #region Cluster
    public string ClusterServiceURL
    {
        get
        {
            if (useClusterAlpha) return _parlClusterURLAlpha;
            return _clusterServiceURL;
        }
    }
    #endregion Cluster
    #region ServerHeaders
    public virtual string PWSHeaderKey => selderexPWSHeaderKey;
    public virtual string PWSHeaderValue => selderexPWSHeaderValue;
    public virtual string NWSHeaderKey => selderexNWSHeaderKey;
    public virtual string NWSHeaderValue => selderexNWSHeaderValue;
    public virtual string MWSHeaderKey => selderexMWSHeaderKey;
    public virtual string MWSHeaderValue => selderexMWSHeaderValue;
    public virtual string DestinationHeaderKey => destinationHeaderKey;
    #endregion ServerHeaders

    public bool UseStagingAPI
    {
        get { return _useStagingAPI; }
        set
        {
            _useStagingAPI = value;
            // Each assignment is saved at once as 0 or 1 under PrefKeys.UseStagingAPI, so the next
            // launch restores it in Awake.
            PlayerPrefs.SetInt(PrefKeys.UseStagingAPI, Convert.ToInt32(_useStagingAPI));
            PlayerPrefs.Save();
        }
    }
    public bool UseAlphaAPI
    {
        get { return _useAlphaAPI; }
        set
        {
            _useAlphaAPI = value;
            PlayerPrefs.SetInt(PrefKeys.UseAlphaAPI, Convert.ToInt32(_useAlphaAPI));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// True when either flag is set; ServicePrefix relies on this to choose its prefix.
    /// </summary>
    public bool UseStagingOrAlphaAPI => UseStagingAPI || UseAlphaAPI;

    protected void Awake()
    {
        // Registration is keyed by ServerService, so a second manager with the same service type
        // is not added, and its later Deregister call finds nothing to remove.
        SingletonOver<ServerServiceCenterProvider>.Main.Register(this);
        if (!Application.isEditor || useStagingPrefsInEditor)//Allows the staging configuration to work in editor
        {
            // Reading through the setters writes the same values straight back to PlayerPrefs; in
            // the editor without useStagingPrefsInEditor, the serialized flags stay as set.
            UseStagingAPI = Convert.ToBoolean(PlayerPrefs.GetInt(PrefKeys.UseStagingAPI, 0));
            UseAlphaAPI = Convert.ToBoolean(PlayerPrefs.GetInt(PrefKeys.UseAlphaAPI, 0));
        }
    }

    protected void OnDestroy()
    {
        // The provider is checked for null before deregistering.
        if (SingletonOver<ServerServiceCenterProvider>.Main != null)
        {
            SingletonOver<ServerServiceCenterProvider>.Main.Deregister(this);
        }
    }
}
