// The scenes of the log-in flow, as the scene files would hold them: "Login" (the gate),
// "CoreManagers" (the app-wide managers, loaded additively by the gate), "Main" and the default
// lighting scene "SimpleLightScene". Server settings point at the backend stand-in's base URL.
using System;
using System.Collections.Generic;
using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds each scene in code and records the core managers' objects, so runs can inspect what
    /// the last load created.
    /// </summary>
    public static class LoginScenes
    {
        /// <summary>The managers' objects, by name, as the last CoreManagers load made them.</summary>
        public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

        /// <summary>Registers the four scenes; "Login" first, as the first scene of the build.</summary>
        public static void Register(string serverBaseUrl)
        {
            // The order matters: "Login" is registered first so it stands as the build's first
            // scene, and "CoreManagers" captures the base URL for when the gate loads it.
            Host.RegisterScene("Login", BuildLogin);
            Host.RegisterScene("CoreManagers", () => BuildCoreManagers(serverBaseUrl));
            Host.RegisterScene("Main", () => new GameObject("MainMenu"));
            Host.RegisterScene("SimpleLightScene", () => new GameObject("Directional Light", typeof(Light)));
        }

        /// <summary>
        /// The gate's "All" child is made inactive before LoginSceneBehaviour is added, so the
        /// behaviour starts with its content hidden and holds the only reference to it.
        /// </summary>
        static void BuildLogin()
        {
            GameObject gate = new GameObject("LoginScene");
            GameObject all = new GameObject("All");
            all.transform.SetParent(gate.transform);
            all.SetActive(false);
            gate.AddComponent<LoginSceneBehaviour>().all = all;
        }

        /// <summary>
        /// Every object made through this helper is recorded by name; a repeated name would replace
        /// the earlier entry.
        /// </summary>
        static GameObject New(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            Objects[name] = go;
            return go;
        }

        /// <summary>The app-wide managers, with the fields their scene sets.</summary>
        public static void BuildCoreManagers(string baseUrl)
        {
            // Clearing first keeps Objects limited to the objects of the latest CoreManagers load.
            Objects.Clear();
            // A base without a trailing slash gets one, so appending paths such as "marketplace/"
            // never runs the two parts together.
            baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";

            // Set is chained, so each call returns the component it set; here the build is
            // Android, release mode, web service v2, and the settings stay across scene loads.
            GameObject settings = New("AppSettingManager", typeof(AppSettingManager), typeof(BrandedSettingManager));
            settings.GetComponent<AppSettingManager>().Set("_platformBuild", PlatformBuild.Android).Set("_buildMode", BuildMode.Release)
                .Set("_webServiceVersion", WebServiceVersion.v2).Set("dontDestroyOnLoad", true);
            settings.GetComponent<BrandedSettingManager>().Set("brand", BrandBuild.SELDEREX).Set("dontDestroyOnLoad", true);

            // All four components share one object, so each GetComponent below resolves them from
            // it.
            GameObject services = New("ServerServiceCenterProvider", typeof(ServerServiceCenterProvider), typeof(ServiceStatusAsker), typeof(SelderexServerServiceCenterManager), typeof(DataUpdater));
            services.GetComponent<ServerServiceCenterProvider>().Set("dontDestroyOnLoad", true);
            SelderexServerServiceCenterManager selderex = services.GetComponent<SelderexServerServiceCenterManager>();
            // The service manager reaches the status asker through this field, and LoginStart
            // later reads it to print the last status.
            selderex.appStatusAsker = services.GetComponent<ServiceStatusAsker>();
            // the status poller records its last poll on the updater that refreshes it after a long pause
            services.GetComponent<DataUpdater>().Set("updateOldDataReference", selderex);
            // Every service, staging and alpha address points at the same base; only the APK
            // download and the marketplace add fixed paths.
            selderex.Set("_serverService", ServerService.SELDEREX)
                .Set("_lastApkUrl", baseUrl + "download/app_latest.apk").Set("_siteUrl", baseUrl)
                .Set("_marketplaceURL", baseUrl + "marketplace/").Set("_marketplaceURLStaging", baseUrl + "marketplace/")
                .Set("_apiPwsURL", baseUrl).Set("_apiNwsURL", baseUrl).Set("_apiMwsURL", baseUrl).Set("_apiUploadMwsURL", baseUrl)
                .Set("_apiPwsURLStaging", baseUrl).Set("_apiMwsURLStaging", baseUrl).Set("_apiUploadMwsURLStaging", baseUrl)
                .Set("_apiPwsURLAlpha", baseUrl).Set("_assetsURL", baseUrl).Set("_assetsURLDev", baseUrl)
                .Set("_parlAIServiceURL", baseUrl).Set("_clusterServiceURL", baseUrl);

            New("WebCommunicationManager", typeof(WebCommunicationManager));
            New("FilesOnDownloadManager", typeof(FilesOnDownloadManager)).GetComponent<FilesOnDownloadManager>().Set("dontDestroyOnLoad", true);
            New("SelderexLoadableObjectsManager", typeof(SelderexLoadableObjectsManager));

            // English is the default language, and automatic selection is off, so the language
            // does not follow the device.
            GameObject languages = New("LanguagesManager", typeof(LanguagesManager));
            languages.GetComponent<LanguagesManager>().Set("defaultLanguage", Language.En).Set("automaticSelection", false);
            New("XMLLangLoader", typeof(XMLLangLoader)).GetComponent<XMLLangLoader>().Set("brand", BrandBuild.SELDEREX);

            // the string managers live on the languages object, which stays across scene loads
            GameObject strings = languages;
            // LocalizedStringsManager is added first; then each entry of GroupManagers adds its
            // manager, sets its key type and appends it to groupStringKeyData in the dictionary's
            // enumeration order.
            LocalizedStringsManager localized = strings.AddComponent<LocalizedStringsManager>();
            foreach (var group in GroupManagers)
            {
                // The cast requires every type in GroupManagers to derive from GroupStringKeyData;
                // otherwise it throws InvalidCastException.
                GroupStringKeyData manager = (GroupStringKeyData)strings.AddComponent(group.Value);
                manager.Set("_groupStringKeyDataType", group.Key);
                localized.groupStringKeyData.Add(manager);
            }

            New("SimpleUserInterfaceBridge", typeof(SimpleUserInterfaceBridge));

            // The three askers share the user object and are wired into UserManager by hand.
            GameObject user = New("UserManager", typeof(GetBalanceAsker), typeof(SelderexLoginAsker), typeof(CompleteUserProfileAsker), typeof(UserManager));
            UserManager userManager = user.GetComponent<UserManager>();
            userManager.getBalanceAsker = user.GetComponent<GetBalanceAsker>();
            // The balance endpoint is relative, with no leading slash.
            userManager.getBalanceAsker.endPoint = "user/balance";
            userManager.selderexLoginAsker = user.GetComponent<SelderexLoginAsker>();
            userManager.completeUserProfileAsker = user.GetComponent<CompleteUserProfileAsker>();

            // The info manager gets its asker from the same object and stays across scene loads.
            GameObject info = New("OverBaseInfoManager", typeof(OverBaseInfoAsker), typeof(OverBaseInfoManager));
            info.GetComponent<OverBaseInfoManager>().appInfoAsker = info.GetComponent<OverBaseInfoAsker>();
            info.GetComponent<OverBaseInfoManager>().Set("dontDestroyOnLoad", true);

            New("ChangeSceneManager", typeof(ChangeSceneManager));
            New("UnloadAssetsManager", typeof(UnloadAssetsManager));
            GameObject switcher = New("AdditiveSceneSwitcher", typeof(AdditiveSceneSwitcher));
            // Sets the switcher's main home scene to SceneName.Main.
            switcher.GetComponent<AdditiveSceneSwitcher>().mainHomeScene = SceneName.Main;

            // The marketplace manager takes one asker for the PWS token and one for the login
            // token, both from this object.
            GameObject marketplace = New("MarketplaceManager", typeof(MarketplacePWSTokenAsker), typeof(MarketplaceLoginTokenAsker), typeof(MarketplaceManager));
            marketplace.GetComponent<MarketplaceManager>().marketplaceTokenAsker = marketplace.GetComponent<MarketplacePWSTokenAsker>();
            marketplace.GetComponent<MarketplaceManager>().marketplaceLoginTokenAsker = marketplace.GetComponent<MarketplaceLoginTokenAsker>();

            // Portrait and both landscape orientations are considered; portrait upside down is
            // left out.
            New("DeviceOrientationManager", typeof(DeviceOrientationManager)).GetComponent<DeviceOrientationManager>().ConsideredOrientations =
                new[] { DeviceOrientation.Portrait, DeviceOrientation.LandscapeLeft, DeviceOrientation.LandscapeRight };
            // The screen orientations mirror the device list above.
            New("ScreenOrientationManager", typeof(ScreenOrientationManager)).GetComponent<ScreenOrientationManager>().ConsideredOrientations =
                new[] { ScreenOrientation.Portrait, ScreenOrientation.LandscapeLeft, ScreenOrientation.LandscapeRight };
            New("PermissionManager", typeof(PermissionManager));
            New("SecurityManager", typeof(SecurityManager));
        }

        /// <summary>The group manager of each string group the app localizes.</summary>
        public static readonly Dictionary<GroupStringKeyDataType, Type> GroupManagers = new Dictionary<GroupStringKeyDataType, Type>
        {
            { GroupStringKeyDataType.Generic, typeof(GenericGroupStringKeyDataManager) },
            { GroupStringKeyDataType.SelderexLive, typeof(SelderexLiveGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Treasure, typeof(TreasureGroupStringKeyDataManager) },
            { GroupStringKeyDataType.SelderexARExp, typeof(SelderexARExpGroupStringKeyDataManager) },
            { GroupStringKeyDataType.SelderexCommunity, typeof(SelderexCommunityGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Collectibles, typeof(CollectiblesGroupStringKeyDataManager) },
            { GroupStringKeyDataType.SelderexExperiences, typeof(SelderexExperiencesGroupStringKeyDataManager) },
            { GroupStringKeyDataType.NFT, typeof(NFTGroupStringKeyDataManager) },
            { GroupStringKeyDataType.MapToEarn, typeof(Map2EarnGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Tooltip, typeof(TooltipGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Clothes, typeof(ClothesGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Broadcast, typeof(BroadcastGroupStringKeyDataManager) },
            { GroupStringKeyDataType.ParlAI, typeof(ParlAIGroupStringKeyDataManager) },
            { GroupStringKeyDataType.MainApp, typeof(MainAppGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Profile, typeof(ProfileGroupStringKeyDataManager) },
            { GroupStringKeyDataType.Dialogs, typeof(DialogsGroupStringKeyDataManager) },
        };
    }
}
