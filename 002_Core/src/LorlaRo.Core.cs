/*
 * Declares shared enums, plain data structs and bridge interfaces, with no executable logic of its
 * own. Login providers, dialogs, the in-app browser and similar features sit behind interfaces, so
 * callers depend on the contract and not on an implementation. Localized text is keyed by enums
 * such as GenericStringKey and MainAppStringKey, each paired with a per-language list in a
 * serializable struct. Brand and platform configuration objects are passed to whoever implements
 * the matching dependence or listener interface. Many enums mix implicit and explicit values, and
 * Unity stores serialized enum fields as integers, so member order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Values are implicit except for the alias: En is 0 and Zh is 1, Chinese_Simplified is also 1, and
/// None continues from 1 to 2, so It is 3 and De is 9. Inserting a member before De shifts every
/// later number, which changes what stored LanguageData entries point to.
/// </summary>
public enum Language: int
{
    En,
    Zh,
    /// <summary>
    /// Because this shares value 1 with Zh, turning the number 1 back into a name with
    /// Enum.ToString or Enum.GetName can return either name, so string comparisons against "Zh" are
    /// not dependable.
    /// </summary>
    Chinese_Simplified = Zh,
    /// <summary>
    /// None sits in the middle of the list at value 2, not at 0, so a default-initialized Language
    /// field is En, not None.
    /// </summary>
    None,
    It,
    Tr,
    Fr,
    Es,
    Pt,
    Fi,
    De,
}

/// <summary>
/// Members take implicit values from 0 in declaration order, so adding one anywhere but the end
/// renumbers all that follow.
/// </summary>
public enum ImportedPlugins
{
    Facebook,
    OneSignal,
    WeChat,
    GoogleLogin,
    GoogleXRCardboard,
    Firebase,
    FirebaseMessaging,
    FirebaseId,
    PubNub,
    Rokoko,
    Agora,
    Metamask,
    MapBox,
    GoogleStreetView,
    Neuron,
    QrCode,
    Photon,
    SpeechSDK,
    JpegEncoder,
    SimpleDiskUtils,
    ARFoundationRemote,
    ARFoundation,
    XR,
}
/// <summary>
/// A single member, zxing, with value 0.
/// </summary>
public enum ImportedSharedPlugins {
    zxing
}
/// <summary>
/// The explicit 0 and 1 keep these numbers fixed even if the members are reordered.
/// </summary>
public enum LandsStatsType {
	LOCAL_VISIT = 0,
	REMOTE_VISIT = 1
}
/// <summary>
/// A default-initialized instance has maintenanceType None, because None is the first member and so
/// 0, and text null.
/// </summary>
public struct MaintenanceData {
    public enum MaintenanceType {
        None,
        Active
    }
    public MaintenanceType maintenanceType;
    public string text;
}

/// <summary>
/// The method returns an IEnumerator, so if an implementation is written as an iterator its body,
/// and with it the callback, runs only while the caller iterates it, for example through
/// StartCoroutine. The callback carries three strings.
/// </summary>
public interface IAppleLoginBridgeImplementation
{
    IEnumerator ExecuteAppleLogin(Action<string, string, string> callback);
}
public interface IBrowserInAppBridgeImplementation
{
    void OpenInAppBrowserAction(string url, string title);
}
public interface IBrandDependence
{
    void UpdateBrandConfiguration(BrandBuild brandBuild);
}
/// <summary>
/// Same coroutine shape as the Apple bridge, but the callback carries a single string.
/// </summary>
public interface IFacebookLoginBridgeImplementation
{
    IEnumerator ExecuteFacebookLogin(Action<string> callback);
}
/// <summary>
/// Same coroutine shape as the Facebook bridge, with a single string passed to the callback.
/// </summary>
public interface IGoogleLoginBridgeImplementation
{
    IEnumerator ExecuteGoogleLogin(Action<string> callback);
}
/// <summary>
/// The user picks one entry from availableUserData. The result comes back through
/// onUserDataCallback as a bool plus a UserData, while onCloseCallback is a separate path that
/// carries no data.
/// </summary>
public interface ILoginProfileSelector
{
    void SelectAProfile(List<UserData> availableUserData, System.Action<bool, UserData> onUserDataCallback, System.Action onCloseCallback);
}
/// <summary>
/// None is value 0, so a default-initialized LoginErrorType means no error.
/// </summary>
public enum LoginErrorType
{
    None,
    Unknown,
    General,
    ProfileDoesNotExist,
    GetTokenError
}
/// <summary>
/// NoLogin through Metamask take values 0 to 7. The default value of a LoginType field is therefore
/// NoLogin, not None.
/// </summary>
public enum LoginType
{
    NoLogin,
    Facebook,
    Email,
    WeChat,
    Apple,
    Google,
    Selderex,
    Metamask,
    /// <summary>
    /// The explicit 100 leaves a gap after Metamask, which is 7, so new implicit members can be
    /// added after Metamask without reaching this value until the gap runs out.
    /// </summary>
    Metamask_Pairing = 100,
    /// <summary>
    /// The large explicit value keeps None apart from every other member. Note that it differs from
    /// NoLogin.
    /// </summary>
    None = 99999,
}
/// <summary>
/// Unlike the other login bridges, the success callback carries three strings and a bool, and the
/// interface has no separate error callback.
/// </summary>
public interface IMetamaskLoginBridgeImplementation
{
    IEnumerator ExecuteMetamaskLogin(Action<string, string, string, bool> onSuccessfulLogin);
}
public interface IOverLiveBridgeConnector
{
    void AttachScreenShare(GameObject obj);
}
/// <summary>
/// The first run is implicit from Languages at 0 up to ForSale at 271. Inserting a member anywhere
/// in it renumbers every later member up to ForSale, and serialized GenericStringKeyTextArea data,
/// which Unity stores as integers, would then map to different keys.
/// </summary>
public enum GenericStringKey {
    Languages,
    Language,
    PointTheGround,
    GroundFound,
    StartOver,
    GeolocalizationRequired,
    GPS,
    ConnectingSELDEREX,
    InternetRequired,
    SELDEREXLandName,
    Token,
    Logout,
    Login,
    CreateSELDEREXAccount,
    SignUpWith,
    Facebook,
    LoggingIn,
    AlreadyAccount,
    TrackingLost,
    FrameTheEnvironments,
    LookingForYourPosition,
    CantFindYourPosition,
    MapOnly,
    Reset,
    NoInternetConnection,
    GeolocalizationDisabled,
    LoginError,
    GyroscopeMode,
    WelcomeSELDEREX,
    DigitalLayerHexagonsSELDEREXLands,
    PointTheCameraAvatar,
    BountyProgram,
    ThereIsATreasure,
    UndiscoveredBounty,
    LetsGo,
    NotNow,
    LoginToPartecipate,
    Istructions_WelcomeToSELDEREXBountyProgram,
    Istructions_DigitalLayerDividedIntoHexagons,
    Istructions_BountyLands,
    Istructions_EarnSELDEREXToken,
    Istructions_LoginSocialMediaAccounts,
    Istructions_UseTheSELDEREXLandMap,
    Istructions_GoToAnUnexploredBountyLand,
    Istructions_LandExplorationReward,
    OneToken,
    DiamondTreasure,
    OneThousandTokens,
    GoldTreasure,
    ThreeHundredFiftyTokens,
    SilverTreasure,
    TwoHundredTokens,
    BronzeTreasure,
    OneHundredTokens,
    Istructions_SELDEREXTokensCreditedToAccount,
    OkGotIt,
    MoreInfo,
    Back,
    Share,
    CongratulationsYouWonSELDEREXToken,
    CongratulationsYouWonSELDEREXTokens,
    ShareSELDEREX,
    AnErrorOccurred,
    BountyLandsAlreadyDiscovered,
    ReachedDailyLimit,
    PositionTheBaseOfTheExperience,
    LoginWith,
    DontHaveAnAccount,
    Email,
    Yes,
    No,
    Cancel,
    Signup,
    Password,
    Ok,
    Tokens,
    TreasuresAroundYou,
    Istructions_MaxNumb,
    DontShowAgain,
    PlaySELDEREXExperience,
    DefaultForceUpdateText,
    DefaultShoulUpdateText,
    DefaultMaintenance,
    RemindMeLater,
    Update,
    Quit,
    FirstName,
    LastName,
    SignUpWithEmail,
    PasswordConfirm,
    CompileAllFieldsPlease,
    PasswordsDoNotMatch,
    CheckYouEmail,
    WeChat,
    ProfileDoesNotExist,
    GetTokenError,
    SignUpErrorText,
    ProfileAlreadyExist,
    ForgottenPassword,
    InsertYourEmail,
    ResetPasseordButton,
    ForgottenPasswordRequestSended,
    InvitedFriends,
    InviteAFriend,
    InviteAFriendText1,
    ScanAQRCode,
    YouAreAlreadyConnectedToAUser,
    CopiedToClipboard,
    Jailbroken,
    SELDEREXPlayground,
    StartDescriptionText,
    Home,
    WeChatAppLinkText,
    Download,
    Chooseyourdestination,
    ExploretheworldwithSELDEREX,
    LeonCathedralName,
    PyrenFountainName,
    SistineChapelName,
    ValleyoftheTemplesofBagan,
    ServerConnectionError,
    GenericError,
    GenericErrorLoa,
    YouMustBeLogged,
    InvalidDynamic,
    InvitationSELDEREXLive,
    PlaneDetect1,
    PlaneDetect2,
    PlaneDetect3,
    RestoringConnection,
    TreasureHuntShotDescription,
    MostVisitedSELDEREXExperiences,
    MostVisitedShotDescription,
    SeeWhatSInThisSELDEREXLand,
    Travel1,
    Travel2,
    ExploreSELDEREXLands,
    SelderexLiveButtonDesc,
    ExploreTheMarketplace,
    ExploreTheMarketplaceDesc,
    HowToParticipateAnAuction,
    HowToParticipateAnAuctionDesc,
    VisitSELDEREXBlog,
    VisitSELDEREXBlogDesc,
    ViewThisLandInMarketPlace,
    Status,
    Unavailable,
    Owner,
    Coordinates,
    Available,
    OngoingAuction,
    ClosingAuction,
    Owned,
    PlaygoundDesc,
    TokenWithdrawText,
    Experiences,
    Name,
    Experience,
    Sync,
    SyncDesc,
    SyncTitle,
    ConnectionError,
    EmailOrUsername,
    Username,
    Gallery,
    GalleryDesc,
    OnSale,
    LandValue,
    StartAnAuction,
    BidDotDot,
    Bid,
    Confirm,
    StartAnAuctionPopUpTitle,
    StartAnAuctionDesc,
    AccountNotPairedTitle,
    AccountNotPairedDesc,
    GotToProfile,
    View,
    Congratulations,
    AuctionStartedDesc,
    Total,
    LandSellValue,
    CurrentBidPrice,
    AccountDataNotCompletedDesc,
    Tutorial,
    LiveExperienceRemotely,
    TryAgain,
    NotRegisteredYet,
    SelderexManaged,
    SelderexManagedLabel,
    SelderexCoinTreasure,
    SelderexCoinTreasureLabel,
    FakeGPSLabel,
    HeadResetConfirm,
    InvitationSelderexLand,
    Deny,
    Regect,
    Refuse,
    Stop,
    Close,
    Connecting,
    AcceptTerms,
    Error,
    Abort,
    Loading,
    Next,
    Create,
    Add,
    SwitchAR,
    Resume,
    ShareVideoText,
    CloseAppText,
    WeChatNotInstalled,
    DeleteAccountPopUpText,
    DeleteAccountText,
    UserNotUpdated,
    FieldsMandatory,
    IsRequired,
    LogoutPopupConfirm,
    DownloadMetamask,
    GotoStore,
    EditPhotoProfile,
    SelectNFT,
    InvalidImageNFT,
    ToggleParticlesButton,
    SelderexLabLabel,
    NoPermissionGranted,
    Uploading,
    SuccessUploading,
    ErrorUploading,
    PutHorizontal,
    OrientationOk,
    PairWithMetamask,
    ConfirmUploadVideo,
    ConfirmUploadScreenshot,
    Map2EarnDesc,
    MapLayerSymbolHeader,
    MapLayerSymbolEmpty,
    MapLayerSymbolLive,
    MapLayerSymbolM2E,
    MapLayerSymbolPoap,
    MapLayerSymbolSold,
    MapLayerSymbolAuction,
    MapLayerSymbolOnSale,
    MapLayerSymbolRented,
    MapLayerLayoutMarketplace,
    MapLayerLayoutExperiences,
    Go,
    JoinNow,
    Visit,
    MapViewLayoutStreet,
    MapViewLayoutSatellite,
    PrivacyPolicyPopUpTitle,
    PrivacyPolicyPopUpText,
    PrivacyPolicyPopUpLink,
    PrivacyPolicyPopUpAgree,
    MenuIconLands,
    MenuIconM2E,
    MenuIconLab,
    MenuIconChat,
    MenuIconAvatar,
    MenuIconProfile,
    Reload,
    MapLayerLayoutHybrid,
    ParlaiModuleName,
    MapLayerLayoutMapping,
    MapLayerLayoutPrizeM2E,
    SaleNotYetAvailable,
    SaleOngoingAuction,
    SaleOngoingTokenAvailable,
    SaleNoLongerAvailable,
    /// <summary>
    /// ForSale is 271, and the run must stay below 500. The compiler accepts duplicate enum values
    /// silently, so an overlap would produce no error.
    /// </summary>
    ForSale,

    // Start at 500
    ResendConfirmationEmail = 500,
    /// <summary>
    /// Continues the block that starts at 500, so Continue is 501.
    /// </summary>
    Continue,
    GoAnyway,
    ConfirmYouIdentityWithKYC_PopUp,
    ConfirmExitAppForWithdrawal_PopUp,
    Withdraw,
    /// <summary>
    /// EmailSent is 506, and the next explicit blocks start at 700 and 800, so this block can take
    /// up to 193 more members before it collides.
    /// </summary>
    EmailSent,

    // MQTT
    MQTTForceLogoutMessage = 700,
    
    // Start at 800
    VPS = 800    
}
/// <summary>
/// Implicit values from Generic at 0 to Dialogs at 18 in declaration order.
/// </summary>
public enum GroupStringKeyDataType
{
    Generic,
    SelderexLive,
    Treasure,
    SelderexARExp,
    SelderexCommunity,
    Uway,
    P4R,
    Collectibles,
    SelderexExperiences,
    NFT,
    MapToEarn,
    Tooltip,
    Clothes,
    Broadcast,
    MyPoap,
    ParlAI,
    MainApp,
    Profile,
    Dialogs
}
/// <summary>
/// Pairs one generic key with its per-language entries. Serializable lets Unity store it, and the
/// key is stored as its integer value.
/// </summary>
[System.Serializable]
public struct GenericStringKeyTextArea
{
    public GenericStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
/// <summary>
/// Values are grouped into explicit numeric blocks. Within a block the values are implicit, so each
/// block may only grow until it reaches the next block's explicit start. The first run covers 0 to
/// 15, ending at CompleteProfile_Skip.
/// </summary>
public enum MainAppStringKey {    
    FirstOpeningPopUp_Title,
    FirstOpeningPopUp_FirstRowTitle,
    FirstOpeningPopUp_FirstRowBody,
    FirstOpeningPopUp_SecondRowTitle,
    FirstOpeningPopUp_SecondRowBody,
    FirstOpeningPopUp_ThirdRowTitle,
    FirstOpeningPopUp_ThirdRowBody,
    FirstOpeningPopUp_ConfirmButton,
    LogOrSignPopUp_LoginTitle,
    LogOrSignPopUp_LiveAccessTitle,
    LogOrSignPopUp_LiveAccessLiveEvent,
    LogOrSignPopUp_LiveAccessLiveFullExperience,
    LogOrSignPopUp_LoginOrSignUp,
    LogOrSignPopUp_LoginContinueAsGuest,
    Thanks,
    CompleteProfile_Skip,
    /// <summary>
    /// Error keys run from 100 to 106, which is Error_PasswordMismatch.
    /// </summary>
    Error_UsernameEmpty = 100,
    Error_UsernameInvalid,
    Error_EmailEmpty,
    Error_PasswordEmpty,
    Error_PasswordInvalid,
    Error_ConfirmPasswordEmpty,
    Error_PasswordMismatch,
    /// <summary>
    /// SlidableInfo keys take 150 to 152. The next block starts at 163, so up to ten more can be
    /// added.
    /// </summary>
    SlidableInfo_LandName = 150,
    SlidableInfo_RoomName,
    SlidableInfo_Experience,
    /// <summary>
    /// Cluster keys take 163 and 164. ExperienceNearYou is pinned at 170, and the two MainButton
    /// keys at 171 and 172.
    /// </summary>
    MainAppMap_Cluster_Experiences = 163,
    MainAppMap_Cluster_SoldLands,
    ExperienceNearYou = 170,
    MainButton_MainView = 171,
    MainButton_MappingView = 172,

    /// <summary>
    /// This run goes from 200 to 206, which is SelectedHexagon_InfoView_Title. Only 207 is free
    /// before the explicit 208 below, so adding a second member here would duplicate a value.
    /// </summary>
    SelectedHexagon_ReportButton = 200,
    SelectedHexagon_SavedFavourite,
    SelectedHexagon_RemovedFavourite,
    SelectedHexagon_SaveFavouriteButton,
    SelectedHexagon_RemoveFavouriteButton,
    LandVisits,
    SelectedHexagon_InfoView_Title,
    /// <summary>
    /// Restarts at 208, so the InfoView descriptions occupy 208 to 211.
    /// </summary>
    SelectedHexagon_InfoView_Description_NotMinted = 208,
    SelectedHexagon_InfoView_Description_StartedAuction,
    SelectedHexagon_InfoView_Description_Minted,
    SelectedHexagon_InfoView_Description_OnSale,
    
    /// <summary>
    /// ExperienceLoad keys run implicitly from 300 to 311, which is
    /// SelectedHexagon_ExperienceLoad_FakeJumpInButton.
    /// </summary>
    SelectedHexagon_ExperienceLoad_Geo_DistanceInKm = 300,
    SelectedHexagon_ExperienceLoad_Geo_CloseExperience,
    SelectedHexagon_ExperienceLoad_Geo_RemoteUnavailable,
    SelectedHexagon_ExperienceLoad_Geo_OnlyRemote,
    SelectedHexagon_ExperienceLoad_Geo_ExperienceUnavailable,
    SelectedHexagon_ExperienceLoad_Geo_GoInArButton,
    SelectedHexagon_ExperienceLoad_Geo_LiveRemotelyButton,
    SelectedHexagon_ExperienceLoad_Geo_BackToLandViewButton,
    SelectedHexagon_ExperienceLoad_Virtual_Description,
    SelectedHexagon_ExperienceLoad_Virtual_Button,
    SelectedHexagon_ExperienceLoad_PreLoadPanel_Description,
    SelectedHexagon_ExperienceLoad_FakeJumpInButton,

    /// <summary>
    /// The AR_UI run goes from 400 to 421, which is AR_UI_ARInteractions_AvatarsAI_List. Only 422
    /// to 429 are free before AR_UI_EventPanel_Title at 430, so more than eight new members here
    /// would collide with it.
    /// </summary>
    AR_UI_Map = 400,
    AR_UI_Event,
    AR_UI_Rec,
    AR_UI_Mic,

    AR_UI_ARInteractions_Groups_AvatarControls,
    AR_UI_ARInteractions_Groups_Controllables,
    AR_UI_ARInteractions_Groups_Event,

    AR_UI_ARInteractions_AvatarControls_Actions,

    AR_UI_ARInteractions_Controllables_Pad,
    AR_UI_ARInteractions_Controllables_Actions,

    AR_UI_ARInteractions_Event_AskToSpeak,

    AR_UI_ARInteractions_Groups_SDK,

    AR_UI_ARInteractions_OldSDKUI,

    AR_UI_Photo,

    AR_UI_ARInteractions_ControlsPad,

    AR_UI_ARInteractions_FullUI,

    AR_UI_ARInteractions_Controllables_Actions_NoActions,

    AR_UI_Toast_WalkModeEnabled,
    AR_UI_Toast_WalkModeDisabled,

    AR_UI_Support,

    AR_UI_ARInteractions_Groups_AvatarsAI,
    AR_UI_ARInteractions_AvatarsAI_List,

    /// <summary>
    /// EventPanel keys take 430 to 435, and AR_UI_ShareInvitation follows at 436. The next block
    /// starts at 440.
    /// </summary>
    AR_UI_EventPanel_Title = 430,
    AR_UI_EventPanel_Volume,
    AR_UI_EventPanel_NowOnAir,
    AR_UI_EventPanel_Tabs_Room,
    AR_UI_EventPanel_Tabs_Event,
    AR_UI_EventPanel_Tabs_Friends,

    AR_UI_ShareInvitation,

    /// <summary>
    /// Map panel keys take 440 to 442. AR_UI_LandBounds sits between them at 441.
    /// </summary>
    AR_UI_MapPanel_NearExperiences = 440,

    AR_UI_LandBounds,

    AR_UI_MapPanel_NoExperiencesNear,

    /// <summary>
    /// Help panel Title and Subtitle are 450 and 451. Each Question, Title and Description group
    /// after them is three values wide.
    /// </summary>
    AR_UI_HelpPanel_Title = 450,
    AR_UI_HelpPanel_Subtitle,

    /// <summary>
    /// Each group's start is pinned, at 452, 455, 458 and so on up to 470. The pins equal what
    /// implicit numbering would give, so adding a member inside a group collides with the next
    /// group's start.
    /// </summary>
    AR_UI_HelpPanel_VPSQuestion = 452,
    AR_UI_HelpPanel_VPSTitle,
    AR_UI_HelpPanel_VPSDescription,

    AR_UI_HelpPanel_GPSQuestion = 455,
    AR_UI_HelpPanel_GPSTitle,
    AR_UI_HelpPanel_GPSDescription,

    AR_UI_HelpPanel_EnvironmentQuestion = 458,
    AR_UI_HelpPanel_EnvironmentTitle,
    AR_UI_HelpPanel_EnvironmentDescription,

    AR_UI_HelpPanel_OcclusionDisableQuestion = 461,
    AR_UI_HelpPanel_OcclusionDisableTitle,
    AR_UI_HelpPanel_OcclusionDisableDescription,

    AR_UI_HelpPanel_OcclusionEnableQuestion = 464,
    AR_UI_HelpPanel_OcclusionEnableTitle,
    AR_UI_HelpPanel_OcclusionEnableDescription,

    AR_UI_HelpPanel_ResetHeightQuestion = 467,
    AR_UI_HelpPanel_ResetHeightTitle,
    AR_UI_HelpPanel_ResetHeightDescription,

    AR_UI_HelpPanel_ResetPositionQuestion = 470,
    AR_UI_HelpPanel_ResetPositionTitle,
    AR_UI_HelpPanel_ResetPositionDescription,

    //Login
    //Change User
    Login_OverLive_ChangeUser_SaveWarning = 900,

    //Welcome popup
    Login_OverLive_WelcomeBack = 902,
    /// <summary>
    /// The change-user key is 900, and the welcome keys are 902 and 903, which leaves 901 unused.
    /// </summary>
    Login_OverLive_Welcome = 903
}
/// <summary>
/// Same shape as GenericStringKeyTextArea, keyed by MainAppStringKey. The integer stored for each
/// key depends on the explicit blocks above.
/// </summary>
[System.Serializable]
public struct MainAppStringKeyTextArea
{
    public MainAppStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
/// <summary>
/// The explicit values 0 to 3 keep stored numbers stable. Unsetted is 0, so it is the default for a
/// new field.
/// </summary>
public enum MainPlaneStatus {
	Unsetted = 0,
	GoingToBeSetted = 1,
	Setted = 2,
	WaitingForRelocalization = 3
}
/// <summary>
/// Associates a Language with a path string. Because Language is stored as an integer, its
/// numbering above decides which language a stored entry means.
/// </summary>
[System.Serializable]
public struct LanguageData
{
    public Language language;
    public string path;
}

/// <summary>
/// Both methods take a GameObject, one to request info and one to attach a touch listener.
/// </summary>
public interface IPoapConnector
{
    void AskPoapInfo(GameObject obj);
    void AttachPoapTouchListener(GameObject obj);
}
/// <summary>
/// UpdateData receives a parsed SimpleJSON node rather than raw text.
/// </summary>
public interface IUpdateData
{
    void UpdateData(JSONNode msg);
    /// <summary>
    /// The event is a parameterless Action, so subscribers receive only the notification and no
    /// time value.
    /// </summary>
    event System.Action SetLastUpdateTime;
}
/// <summary>
/// Each pop-up kind comes in two overloads. One starts with a title string. The other drops it and
/// takes an optional DialogsStringKey title at the end, which defaults to None.
/// </summary>
public interface IUserInterfaceBridgeImplementation
{
    /// <summary>
    /// In this overload the first string is the title, while in the next overload the first string
    /// is the text. Named arguments make clear which one is meant.
    /// </summary>
    void OpenSimpleDialogPopUp(
    string title,
    string text,
    string buttonText = null,
    UnityAction onClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool buttonEnabled = true,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    bool allowCloseOnClick = true);
    /// <summary>
    /// The title comes from titleStringKey instead of a string. Every other option keeps the same
    /// default as in the titled overload.
    /// </summary>
    void OpenSimpleDialogPopUp(
    string text,
    string buttonText = null,
    UnityAction onClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool buttonEnabled = true,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    bool allowCloseOnClick = true,
    DialogsStringKey titleStringKey = DialogsStringKey.None);
    /// <summary>
    /// Adds a second button: leftButtonText and onLeftClickEvent sit beside the main button's text
    /// and event. Unlike the single-button version, there is no buttonEnabled parameter.
    /// </summary>
    void OpenSimpleDoubleDialogPopUp(
    string title,
    string text,
    string buttonText = null,
    UnityAction onClickEvent = null,
    string leftButtonText = null,
    UnityAction onLeftClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    bool allowCloseOnClick = true);
    void OpenSimpleDoubleDialogPopUp(
    string text,
    string buttonText = null,
    UnityAction onClickEvent = null,
    string leftButtonText = null,
    UnityAction onLeftClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    bool allowCloseOnClick = true,
    DialogsStringKey titleStringKey = DialogsStringKey.None);
    /// <summary>
    /// Adds a third button, the middle one, to the double layout. The parameter order is right,
    /// then left, then middle.
    /// </summary>
    void OpenSimpleTripleDialogPopUp(
    string title,
    string text,
    string buttonText = null,
    UnityAction onClickEvent = null,
    string leftButtonText = null,
    UnityAction onLeftClickEvent = null,
    string middleButtonText = null,
    UnityAction onMiddleClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    bool allowCloseOnClick = true);
    void OpenSimpleTripleDialogPopUp(
    string text,
    string buttonText = null,
    UnityAction onClickEvent = null,
    string leftButtonText = null,
    UnityAction onLeftClickEvent = null,
    string middleButtonText = null,
    UnityAction onMiddleClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    bool allowCloseOnClick = true,
    DialogsStringKey titleStringKey = DialogsStringKey.None);
    /// <summary>
    /// The button callbacks take a string argument, unlike the UnityAction callbacks of the other
    /// pop-ups. multiLineDimension defaults to 0, and closeLeft and enableRightIfHasInput default
    /// to false.
    /// </summary>
    void OpenSimpleDoubleDialogPopUp_InputField(
    string title,
    string text,
    string buttonText = null,
    UnityAction<string> onClickEvent = null,
    string leftButtonText = null,
    UnityAction<string> onLeftClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    float multiLineDimension = 0,
    bool closeLeft = false,
    bool enableRightIfHasInput = false);
    void OpenSimpleDoubleDialogPopUp_InputField(
    string text,
    string buttonText = null,
    UnityAction<string> onClickEvent = null,
    string leftButtonText = null,
    UnityAction<string> onLeftClickEvent = null,
    bool suddenly = false,
    bool enableBackgoundButton = false,
    bool enableWaitingDots = false,
    bool enableSlider = false,
    System.Func<float> sliderFunc = null,
    float multiLineDimension = 0,
    bool closeLeft = false,
    bool enableRightIfHasInput = false,
    DialogsStringKey titleStringKey = DialogsStringKey.None);
    /// <summary>
    /// Takes only the text, with no title, buttons or callbacks.
    /// </summary>
    void OpenSimpleTaostPopUp(string text);
    float GetMainCanvasHeight();
    /// <summary>
    /// arSecondaryLoader defaults to false, so callers that pass only the GameObject get the
    /// non-secondary variant.
    /// </summary>
    OverlayLoaderAskerBase GetMainOverlayLoaderAsker(GameObject obj, bool arSecondaryLoader = false);
    /// <summary>
    /// secondsOn is given in seconds as a float, so fractional durations are possible.
    /// </summary>
    void AddNotification(string text, float secondsOn);
}
/// <summary>
/// This is the only login bridge with separate success and error callbacks, each taking a string.
/// </summary>
public interface IWeChatLoginBridgeImplementation
{
    IEnumerator ExecuteWeChatLogin(Action<string> callback, Action<string> callbackError);
}
/// <summary>
/// Takes the same BrandBuild as IBrandDependence but through a different method, so one class can
/// implement both.
/// </summary>
public interface IWillBrandDependence
{
    void WillUpdateBrandConfiguration(BrandBuild brandBuild);
}

/// <summary>
/// Network settings grouped into one serializable value. In a default-initialized instance every
/// interval is 0, the flags are false and pingActivityType is None.
/// </summary>
[System.Serializable]
public struct InfoWebSystemData
{
    /// <summary>
    /// None is 0, so an unset field means no ping activity type.
    /// </summary>
    public enum WebSystemPingActivityType {
        None,
        MQTT,
        Url
    }

    public int webServiceVersion;
    public bool useCompressedNetData;
    public bool useWebSocketSystem;
    public bool useWebSocketSystemInEvent;
    public float sendPosInterval;
    public float sendFaceInterval;
    public float sendBodyInterval;
    public float sendInRoomInterval;
    public WebSystemPingActivityType pingActivityType;
    public float pingActivitySeconds;
    public string pingActivityUrl;
}

/// <summary>
/// A single bool named result, with false as its default.
/// </summary>
[System.Serializable]
public struct LandsSetStatsData
{
    public bool result;
}

/// <summary>
/// Three separate interfaces receive the same PlatformBuild through differently named methods, so a
/// class can implement only the notifications it needs.
/// </summary>
public interface IPlatformChangeEndedDependenceListener
{
    void PlatformChangeEnded(PlatformBuild platformBuild);
}
public interface IPlatformChangedDependenceListener
{
    void PlatformConfigurationUpdated(PlatformBuild platformBuild);
}
public interface IPlatformDependence
{
    void UpdatePlatformConfiguration(PlatformBuild platformBuild);
}
