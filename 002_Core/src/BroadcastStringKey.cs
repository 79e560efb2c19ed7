/*
 * Keys for broadcast screen texts, with every member given an explicit value and each screen given
 * its own block of numbers. Because Unity serializes enum fields as their integer values, fixed
 * numbers keep stored keys stable when members are added or moved.
 */
using UnityEngine;

public enum  BroadcastStringKey
{
    /// <summary>
    /// Login keys occupy 0 to 7; the next group starts at 100, so the login screen can gain keys
    /// without colliding with other groups.
    /// </summary>
    Broadcast_LoginTitle_1 = 0,
    Broadcast_LoginTitle_2 = 1,
    Broadcast_Username = 2,
    Broadcast_Password = 3,
    Broadcast_LogIn = 4,
    Broadcast_NotRegisteredYet = 5,
    Broadcast_ForgotPassword = 6,
    Broadcast_Link_Signup_Now = 7,

    //Events
    Broadcast_EventsTitle = 100,
    /// <summary>
    /// Events keys run 100 to 103; audio starts at 200 and avatar at 300, each with room to grow
    /// inside its hundred.
    /// </summary>
    Broadcast_EventsSelectLand = 101,
    Broadcast_EventsLetsStart = 102,
    Broadcast_EventsChangeLand = 103,


    //Audio
    Broadcast_AudioSetup_Title = 200,
    Broadcast_AudioSetup_MainAudio = 201,
    Broadcast_AudioSetup_Microphone = 202,
    Broadcast_AudioSetup_BackgroundAudio = 203,
    Broadcast_AudioSetup_SelectSource = 204,
    Broadcast_AudioSetup_ChooseDefaultBackground = 205,
    Broadcast_AudioSetup_UploadAudioBackground = 206,

    //Avatar
    Broadcast_AvatarSetup_Title = 300,
    Broadcast_AvatarSetup_EnableAvatarInScene = 301,
    Broadcast_AvatarSetup_StreamAvatar = 302,
    Broadcast_AvatarSetup_FaceTracking = 303,
    Broadcast_AvatarSetup_EnableRokokoSuit = 304,
    Broadcast_AvatarSetup_Settings = 305,
    /// <summary>
    /// These avatar-settings keys continue the 300 block at 306 to 308, below the room keys that
    /// start at 350.
    /// </summary>
    Broadcast_Suit_Profile_Name_Title = 306,
    Broadcast_Port_Title = 307,
    Broadcast_Suit_Hips_Height_Title = 308,

    //Room
    Broadcast_EventsRoomSetup_Title = 350,
    Broadcast_EventsRoomSetup_Rooms = 351,
    Broadcast_EventsRoomSetup_StreamOn = 352,
    Broadcast_EventsRoomSetup_TotalUsers = 353,
    Broadcast_EventsRoomSetup_SearchUser = 354,
    Broadcast_EventsRoomSetup_UsersInteraction = 355,
    Broadcast_EventsRoomSetup_FilterAction = 356,

    //Screenshare
    Broadcast_ScreenShare_YouAreSharing =370,
    /// <summary>
    /// Screen share keys use 370 to 375, between the room keys in the 350s and the profile keys at
    /// 400.
    /// </summary>
    Broadcast_ScreenShare_AnotherIsSharing = 371,
    Broadcast_ScreenShare_NoOneIsSharing = 372,
    Broadcast_ScreenShare_ScreenShareSetupTitle = 373,
    Broadcast_ScreenShare_ScreenShareSourcesTitle = 374,
    Broadcast_ScreenShare_ScreenShareSourcesDropdownPlaceholder = 375,

    //ProfileSettings
    Broadcast_ProfileSettings_Title = 400,
    Broadcast_ProfileSettings_username = 401,
    Broadcast_ProfileSettings_uuid = 402,
    Broadcast_ProfileSettings_videoResolution_title = 403,
    Broadcast_ProfileSettings_videoResolution_dropdownPlaceholder = 404,
    Broadcast_ProfileSettings_Rokoko_Title =405,
    Broadcast_ProfileSettings_Rokoko_RokokoSuitName = 406,

    //Warning
    Broadcast_Warning_Login = 900,
    Broadcast_Warning_Login_Title = 901,

    //ManageLive
    Broadcast_ManageLive_Title = 1000,
    /// <summary>
    /// Declared before the 500 block, but the value, not the declaration order, identifies each
    /// key, so this block stays at 1000 to 1004.
    /// </summary>
    Broadcast_ManageLive_TalkingUsersTitle = 1001,
    Broadcast_ManageLive_PendingRequestTitle = 1002,
    Broadcast_ManageLive_UserJoining = 1003,
    Broadcast_ManageLive_ToggleText = 1004,


    /// <summary>
    /// Ungrouped keys 500 to 509 follow the same hundreds spacing as the commented groups.
    /// </summary>
    Broadcast_EnviromentName = 500,
    Broadcast_ListeningTo = 501,
    Broadcast_StreamOn = 502,
    Broadcast_PressEsc = 503,
    Broadcast_MicButton = 504,
    Broadcast_LiveButton = 505,
    Broadcast_RecButton = 506,
    Broadcast_PressEscFreeMode = 507,
    Broadcast_HostPov = 508,
    Broadcast_FreeCamera = 509,

    /// <summary>
    /// Left menu panel keys use 600 to 604, tooltips use 700, and toast popups use 800.
    /// </summary>
    Broadcast_LeftMenuPanel_Audio = 600,
    Broadcast_LeftMenuPanel_Avatar = 601,
    Broadcast_LeftMenuPanel_User = 602,
    Broadcast_LeftMenuPanel_Share = 603,
    Broadcast_LeftMenuPanel_AskToSpeak = 604,

    Broadcast_Tooltip_ViewButton = 700,
    Broadcast_Tooltip_SpeakerButton = 701,
    Broadcast_Tooltip_ToggleRoomMuteButton = 702,
    Broadcast_Tooltip_RefreshListButton = 703,

    Broadcast_ToastPopup_MustEnableLive = 800,
    Broadcast_ToastPopup_RoomLinkCopied = 801,
}
