/*
 * Holds the PlayerPrefs key strings, grouped by feature in structs that only carry static members.
 * Code that writes and reads a setting shares one name this way, and so does DataManager's cleanup
 * when the version changes. Some keys are const; others are static fields that can be reassigned
 * at runtime.
 */
using UnityEngine;

public struct PrefKeys
{
    //separator of values inserted manually
    public const char ListKeySeparator = '|';

    //used for login from browser
    public const string LastMqttAddress = "lastAddress";
    public const string UseStagingAPI = "UseStagingAPI";
    public const string UseAlphaAPI = "UseAlphaAPI";

    public const string Language = "Language";
    public const string TrackingMode = "TrackingMode";
    /// <summary>
    /// nameof produces "ApplicationVersion", so renaming the constant also renames the stored key,
    /// and values saved under the old name are no longer found.
    /// </summary>
    public const string ApplicationVersion = nameof(ApplicationVersion);
    public const string ShowInstructions = "ShowInstructions";
    public const string ShowInstructionsSelderexLive = "ShowInstructionsSelderexLive";
    public const string ArSystemFallbackPopUpShowed= nameof(ArSystemFallbackPopUpShowed);

    //appInfoBanner
    public const string LastBannerData = "BannerData";
    public const string LastFullBannerData = "FullBannerData";
    /// <summary>
    /// The stored key is "BisMinimized", which differs from the constant's name.
    /// </summary>
    public const string BannerIsMinimized = "BisMinimized";
    /// <summary>
    /// This is a static field, not a const, so assigning it at runtime changes which key is used.
    /// </summary>
    public static string FirstPopUpSeen = "FirstPopUpSeen";

    public const string LastHeadList = "LastHeadList";
    public const string LastGLBListPrefKey = "LastGLBListPrefKey";
    public const string LastGLBClothesListPrefKey = "LastGLBClothesListPrefKey";
    public const string LastMapVideoListPrefKey = "LastMapVideoListPrefKey";
    public const string LastSplatFileListPrefKey = "LastSplatFileListPrefKey";
    /// <summary>
    /// OverBaseInfoManager reads this as latitude and longitude separated by an underscore.
    /// </summary>
    public const string LastLocGPS = "LastLocGPS";

    //SelderexBrowser
    public static string DownloadAppEventOccured = "DownloadAppEventOccured";
    public static string UseCache = "SELDEREX_USE_CACHE"; //we use a string because we receive this preference in iOS

}

public struct UserKeys
{
    /// <summary>
    /// These are static readonly fields, so they are fixed after type initialization but are not
    /// compile-time constants.
    /// </summary>
    public static readonly string LastLoginType = "LastLoginType";
    public static readonly string LastSelderexLoginToken = "LastSelderexLoginToken";
    public static readonly string LastAppleToken = "LastAppleToken";
    public static readonly string LastAppleUserId = "LastAppleUserId";
}

public struct BountyProgramKeys
{
   public static string ShowInstructions = "BountyShowInstructions";
}

public struct CollectiblesKeys
{
    public static string ShowInstructions = "CollectiblesShowInstructions";
    public static string ShowConditions = "CollectiblesShowConditions";
    public static string ConditionsAccepted = "CollectiblesConditionsAccepted";
}

public struct Map2EarnKeys
{
    /// <summary>
    /// DataManager deletes this key when the app version changes, so the instructions show again.
    /// </summary>
    public static string ShowInstructions = "MapToEarnShowInstructions";
    public static string TutorialInstructionsAccepted = "MapToEarnShowInstructionsAccepted";
    /// <summary>
    /// The key is lowercase and has no feature prefix, unlike its neighbours.
    /// </summary>
    public static string SequenceIdKey = "sequenceID";
    public static string TutorialTrainingDone = "MapToEarnTutorialDone";
    public static string FirstMappingUpload = "MapToEarnFirstMappingUpload";
}

public struct ParlAIKeys
{
   public static string ShowPrivacyPolicy = "ParlAIShowPrivacyPolicy";
   public static string PrivacyPolicyAccepted = "ParlAIPrivacyPolicyAccepted";
}
