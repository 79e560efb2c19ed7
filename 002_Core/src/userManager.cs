/*
 * Keeps a single, persistent manager that signs the player in, either through a chosen provider or
 * as a guest, holds the resulting UserData and status, and announces every change through static
 * events. Login starts LoginCoroutine, which works in three steps: it gets a provider token or
 * credentials, sends them through selderexLoginAsker while polling a flag set by a self-removing
 * callback, and builds UserData from the reply. When several profiles come back,
 * loginProfileSelector may pick one. Setting Status to Error always triggers a logout and a fresh
 * guest login. Balance, public name, token, profile completion, profile refresh and picture
 * loading follow the same pattern: run an asker, wait, and write the parsed reply back into
 * UserData. The last login type and Selderex token are kept in PlayerPrefs so that Start can log
 * in again automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;
using UnityEngine.Events;

using SystemPlayerPrefs = UnityEngine.PlayerPrefs;

/// <summary>
/// A MonoBehaviour reached through main. Awake subscribes to getBalanceAsker, so it must be
/// assigned before Awake runs. LoginCoroutine and the completion coroutine also use
/// selderexLoginAsker and completeUserProfileAsker without checking them.
/// selderexUserProfileInfoAsker is the only asker this class creates for itself when it is missing.
/// </summary>
public class UserManager : MonoBehaviour
{
    /// <summary>
    /// Each static event starts with an empty delegate, so it can be raised without a null check
    /// even when nobody has subscribed.
    /// </summary>
    public static event Action<UserManagerStatus> UserManagerStatusChanged = delegate { };
    public static event Action LoggingOut = delegate { };
    public static event Action UserDataUpdated = delegate { };
    public static event Action BalanceDataUpdated = delegate { };
    public static event Action<bool> AutomaticLogin = delegate { };
    public static event Action<LoginType> OnCompleteUserProfileBegin = delegate { };
    public static event Action OnCompleteUserProfileEnd = delegate { };

    /// <summary>
    /// Set by the first instance's Awake; any later instance destroys its own GameObject, so this
    /// keeps pointing at the surviving manager.
    /// </summary>
    public static UserManager main;

    #region Status

    [Header("Status")]
    [SerializeField] UserManagerStatus _status;
    /// <summary>
    /// Status is only written through this setter. Each write cancels a running profile fetch, and
    /// then listeners are told about the new value.
    /// </summary>
    public UserManagerStatus Status
    {
        get
        {
            return _status;
        }
        private set
        {
            this._status = value;
            // Runs before listeners are told, so a pending profile fetch is already stopped when
            // they react. For Error it also performs the logout and guest retry.
            OnUserManagerStatusChange();

            // Compared after the change handler because that handler can move the status on. Take
            // Error as an example: the handler raises Error itself, sets None (which raises None),
            // and starts a guest login. Back here _status no longer equals Error, so no second,
            // stale Error event is raised.
            if (_status == value)
            {
                UserManagerStatusChanged(_status);
            }

        }
    }
    public bool IsLogged { get { return Status == UserManagerStatus.LoggedIn; } }

    protected LoginErrorType lastLoginErrorType;
    #endregion


    #region LoginType
    [Header("LoginType")]
    [SerializeField] protected LoginType _loginType;
    /// <summary>
    /// Every assignment is written and saved to PlayerPrefs under UserKeys.LastLoginType as the
    /// enum name, which Awake parses back on the next launch.
    /// </summary>
    protected LoginType LastLoginType
    {
        get
        {
            return _loginType;
        }
        private set
        {
            this._loginType = value;
            SystemPlayerPrefs.SetString(UserKeys.LastLoginType, _loginType.ToString());
            SystemPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Handle of the running LoginCoroutine. Login stops it before starting another, and it is
    /// passed as the parent when the provider bridges are started as nested coroutines.
    /// </summary>
    private NestableCoroutine loginCoroutine;

    #endregion


    #region UserData
    [Header("UserData")]
    [SerializeField] UserData _userData;
    /// <summary>
    /// Every assignment, even of the same value, calls OnUserDataChange and raises UserDataUpdated.
    /// Callers therefore read UserData into a local, change fields, and assign it back. Assigning
    /// the property to itself is used as a forced refresh.
    /// </summary>
    public UserData UserData
    {
        get
        {
            return _userData;
        }
        private set
        {
            this._userData = value;
            OnUserDataChange();
            UserDataUpdated();
        }
    }

    public bool IsGuestUser
    {
        get
        {
            return UserData.isGuest;
        }
    }





    #endregion


    #region Askers
    [Header("Askers")]
    public GetBalanceAsker getBalanceAsker;
    public SelderexLoginAsker selderexLoginAsker;
    public CompleteUserProfileAsker completeUserProfileAsker;
    #endregion


    #region UsersInfo
    [Header("UsersInfo")]
    public SelderexUserDataLoadingStatus selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.ToDo;

    public SelderexUserProfileInfoAsker selderexUserProfileInfoAsker;
    /// <summary>
    /// Cancelled whenever Status is set and whenever LoadData is called, so a profile fetch does
    /// not outlive the status it started under.
    /// </summary>
    private NestableCoroutine getUserDataCoroutine;
    #endregion

    /// <summary>
    /// When assigned, it chooses among several profiles returned by a single login; when null, the
    /// first profile is taken.
    /// </summary>
    public ILoginProfileSelector loginProfileSelector;

    #region String

    [Header("String")]
    protected GenericStringKeyData stringKeyData;

    #endregion



    #region Editor
    [Header("Editor")]
    [InspectorButton("LoadData", ButtonName = "Force")]
    public bool forceUdateDataInEditor = false;

    [Space]
    [SerializeField] bool useFakeLoginData;
    [SerializeField] string fakeSelderexLoginToken;
    /// <summary>
    /// Read once in Start: true runs CheckIfAutoLogin, false raises AutomaticLogin(false) and
    /// starts no login.
    /// </summary>
    public bool automaticLogin = true;
    /// <summary>
    /// Set true when CheckIfAutoLogin starts a stored-token login, and cleared when LoginCoroutine
    /// ends or fails at the provider step.
    /// </summary>
    public bool doingAutomaticLogin = false;
    #endregion


    protected void Awake()
    {
        // Added before the singleton check, so a duplicate instance also gets one before its
        // GameObject is destroyed.
        stringKeyData = gameObject.AddComponent<GenericStringKeyData>();

        if (main == null)
        {
            main = this;
            // DontDestroyOnLoad applies only to root GameObjects, so the manager is detached from
            // any parent first.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            // A duplicate returns before subscribing to the balance and scene events, so only the
            // surviving instance handles them.
            Destroy(gameObject);
            return;
        }

        // Restores the persisted login type; a missing key defaults to the NoLogin name. Anything
        // that does not parse falls back to NoLogin with an error log. The field is written
        // directly so the setter does not store the same value straight back.
        if (Enum.TryParse(SystemPlayerPrefs.GetString(UserKeys.LastLoginType, LoginType.NoLogin.ToString()), out LoginType res))
        {
            _loginType = res;
        }
        else
        {
            _loginType = LoginType.NoLogin;
            Debug.LogError("PlayerPrefs returned invalid value. Setting to default.");
        }

        // Both subscriptions are removed in OnDestroy. ChangeSceneStatusChanged is static and
        // would otherwise keep referring to this object.
        getBalanceAsker.LastGetBalanceDataChanged += OnLastGetBalanceDataChanged;

        ChangeSceneManager.ChangeSceneStatusChanged += OnChangeSceneStatusChanged;

    }



    protected void OnDestroy()
    {
        getBalanceAsker.LastGetBalanceDataChanged -= OnLastGetBalanceDataChanged;
        ChangeSceneManager.ChangeSceneStatusChanged -= OnChangeSceneStatusChanged;
    }

    protected void Start()
    {
        if (automaticLogin)
        {
            CheckIfAutoLogin();
        }
        else
        {
            if(AutomaticLogin != null)
                AutomaticLogin(false);
        }
    }

    protected void OnChangeSceneStatusChanged(ChangeSceneStatus changingSceneStatus, SceneName scene)
    {

        // Only the Changed phase forces the refresh; any other ChangeSceneStatus value does
        // nothing here.
        if (changingSceneStatus == ChangeSceneStatus.Changed)
        {
            //Give fake update to get correct values from Localized Strings
            UserData = UserData;
        }



    }

    /// <summary>
    /// Lets other code force the error path. Through the Status setter this logs out without
    /// setting LoggedOut, then starts a new NoLogin guest login.
    /// </summary>
    public void ThrowErrorState()
    {
        Status = UserManagerStatus.Error;
    }

    /// <summary>
    /// Called from the Status setter after the new value is stored. It stops any profile fetch
    /// first. For Error it logs out, announces Error, sets None, and starts a NoLogin guest login.
    /// Listeners therefore see Error, then None, then whatever status that login sets.
    /// </summary>
    protected void OnUserManagerStatusChange()
    {


        //Stop getting data
        if (getUserDataCoroutine != null)
            this.StopNestableCoroutine(getUserDataCoroutine);

        if (Status == UserManagerStatus.Error)
        {
            // setStatus false keeps Logout from writing LoggedOut over Error. retry false keeps
            // Logout from starting its own guest login on top of the one started below.
            Logout(false, false);
            UserManagerStatusChanged(_status);
            Status = UserManagerStatus.None;

            Debug.LogError("Retry...");
            Login(LoginType.NoLogin);
            return;
        }
    }

    protected void OnUserDataChange()
    {
    }



    /// <summary>
    /// Shows an error dialog titled Title_Error, except while the Login scene is active. For
    /// General, ProfileDoesNotExist and GetTokenError, a non-empty message is shown as given;
    /// otherwise the matching localized text is used. Unknown always shows the localized LoginError
    /// text and ignores message. Other error types show nothing.
    /// </summary>
    protected void LoginErrorTypeCallback(LoginErrorType loginErrorType, string message)
    {
        if (ChangeSceneManager.main.ActualScene == SceneName.Login)
        {
            return;
        }
        switch (loginErrorType)
        {
            case LoginErrorType.Unknown:
                stringKeyData.genericStringKey = GenericStringKey.LoginError;

                UserInterfaceBridge.OpenSimpleDialogPopUp(
                    text: LocalizedStringsManager.main.GetString(stringKeyData),
                    buttonText: null,
                    onClickEvent: null,
                    suddenly: false,
                    enableBackgoundButton: false,
                    enableWaitingDots: false,
                    buttonEnabled: true,
                    enableSlider: false,
                    sliderFunc: null,
                    allowCloseOnClick: true,
                    titleStringKey: DialogsStringKey.Title_Error
                    );
                break;
            case LoginErrorType.General:
                if (string.IsNullOrEmpty(message))
                {
                    stringKeyData.genericStringKey = GenericStringKey.LoginError;

                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                        text: LocalizedStringsManager.main.GetString(stringKeyData),
                        buttonText: null,
                        onClickEvent: null,
                        suddenly: false,
                        enableBackgoundButton: false,
                        enableWaitingDots: false,
                        buttonEnabled: true,
                        enableSlider: false,
                        sliderFunc: null,
                        allowCloseOnClick: true,
                        titleStringKey: DialogsStringKey.Title_Error
                        );
                }
                else
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                        text: message,
                        buttonText: null,
                        onClickEvent: null,
                        suddenly: false,
                        enableBackgoundButton: false,
                        enableWaitingDots: false,
                        buttonEnabled: true,
                        enableSlider: false,
                        sliderFunc: null,
                        allowCloseOnClick: true,
                        titleStringKey: DialogsStringKey.Title_Error
                        );
                }

                break;
            case LoginErrorType.ProfileDoesNotExist:
                if (string.IsNullOrEmpty(message))
                {
                    stringKeyData.genericStringKey = GenericStringKey.ProfileDoesNotExist;

                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                        text: LocalizedStringsManager.main.GetString(stringKeyData),
                        buttonText: null,
                        onClickEvent: null,
                        suddenly: false,
                        enableBackgoundButton: false,
                        enableWaitingDots: false,
                        buttonEnabled: true,
                        enableSlider: false,
                        sliderFunc: null,
                        allowCloseOnClick: true,
                        titleStringKey: DialogsStringKey.Title_Error
                        );
                }
                else
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                        text: message,
                        buttonText: null,
                        onClickEvent: null,
                        suddenly: false,
                        enableBackgoundButton: false,
                        enableWaitingDots: false,
                        buttonEnabled: true,
                        enableSlider: false,
                        sliderFunc: null,
                        allowCloseOnClick: true,
                        titleStringKey: DialogsStringKey.Title_Error
                        );
                }
                break;

            case LoginErrorType.GetTokenError:
                if (string.IsNullOrEmpty(message))
                {
                    stringKeyData.genericStringKey = GenericStringKey.GetTokenError;

                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                        text: LocalizedStringsManager.main.GetString(stringKeyData),
                        buttonText: null,
                        onClickEvent: null,
                        suddenly: false,
                        enableBackgoundButton: false,
                        enableWaitingDots: false,
                        buttonEnabled: true,
                        enableSlider: false,
                        sliderFunc: null,
                        allowCloseOnClick: true,
                        titleStringKey: DialogsStringKey.Title_Error
                        );
                }
                else
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                        text: message,
                        buttonText: null,
                        onClickEvent: null,
                        suddenly: false,
                        enableBackgoundButton: false,
                        enableWaitingDots: false,
                        buttonEnabled: true,
                        enableSlider: false,
                        sliderFunc: null,
                        allowCloseOnClick: true,
                        titleStringKey: DialogsStringKey.Title_Error
                        );
                }
                break;
        }
    }

    /// <summary>
    /// Picks the first login after Start. A stored Selderex token, or the fake-data flag, leads to
    /// a Selderex login with that token and raises AutomaticLogin(true). Otherwise a guest login
    /// starts and AutomaticLogin is not raised from here.
    /// </summary>
    protected void CheckIfAutoLogin()
    {
        string lastSelderexLoginToken = SystemPlayerPrefs.GetString(UserKeys.LastSelderexLoginToken, "");

        //If i have everythings i can probably do the automatic login
        if (!string.IsNullOrEmpty(lastSelderexLoginToken) || useFakeLoginData)
        {
            // The fake token is used only in the Editor. Elsewhere, with useFakeLoginData set and
            // no stored token, the Selderex login runs with an empty token.
            if (Application.isEditor && useFakeLoginData)
            {
                lastSelderexLoginToken = fakeSelderexLoginToken;
            }

            doingAutomaticLogin = true;
            if (AutomaticLogin != null)
                AutomaticLogin(true);

            Login(LoginType.Selderex, null, lastSelderexLoginToken);
        }
        else //Otherwise go to the guest login
        {
            Login(LoginType.NoLogin);
        }
    }

    /// <summary>
    /// Starts LoginCoroutine, passing every argument through, after stopping any previous login
    /// coroutine. The call is refused while a login is in progress. force bypasses that check;
    /// LoginCoroutine's retry uses it because the retry runs while Status is still LoggingIn.
    /// </summary>
    public void Login(LoginType loginType, SignEmailClassData signEmailClassData = null, string selderexToken = "", Action onLoginSuccessCallback = null, Action onLoginFailCallback = null, bool force = false)
    {
        // The non-short-circuit | gives the same result as || here: the body runs when Status is
        // not LoggingIn or when force is true.
        if (!(Status == UserManagerStatus.LoggingIn) | (force))
        {
            if (loginCoroutine != null)
            {
                this.StopNestableCoroutine(loginCoroutine);
            }

            loginCoroutine = null;

            this.StartNestableCoroutine(LoginCoroutine(loginType, signEmailClassData, selderexToken, onLoginSuccessCallback, onLoginFailCallback), ref loginCoroutine);
        }
    }

    /// <summary>
    /// Call this if you want to Login
    /// </summary>
    protected IEnumerator LoginCoroutine(LoginType loginType, SignEmailClassData signEmailClassData = null, string selderexToken = "", Action onLoginSuccessCallback = null, Action onLoginFailCallback = null)
    {
        // Set at once, so any other Login call is refused until this run reaches LoggedIn, Error
        // or a forced retry.
        Status = UserManagerStatus.LoggingIn;

        // Filled only by the WeChat not-installed case before the web call, and by the server
        // message after a failed reply. When it is empty, the error dialogs fall back to localized
        // text.
        string errorMessage = "";

        //Tokens
        string oauthToken = ""; //Facebook / oauthToken (SelderexAccount) / ..Other Provider
        string publicName = ""; //Apple Only
        string email = "";
        // Only the Metamask bridge can turn this off. When it is false, a failure sets Error
        // without showing a login error dialog.
        bool showErrorAfterError = true;

        string password = "";

        //Web3
        string public_address = ""; //Public Key (Metamask)
        string login_nonce = ""; //Login stuff for Web3 (Metamask)
        string signed_nonce = ""; //Login stuff for Web3 (Metamask)

        UserData newUserData = new UserData();

        // First records whether the provider step produced what it needs. Before the web call it
        // is reset to false, and after that only the asker callback writes it.
        bool allOk = true;

        #region Provider

        // An empty token or credential from any provider branch clears allOk. NoLogin and Selderex
        // never clear it here, so a Selderex login with an empty token still reaches the server.
        switch (loginType)
        {
            case LoginType.NoLogin:

                break;

            case LoginType.Email:

                // Requires signEmailClassData to be non-null. The password goes to the server as
                // the passwordHash value the caller supplied.
                email = signEmailClassData.email;
                password = signEmailClassData.passwordHash;

                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                {
                    allOk = false;
                }

                break;
            case LoginType.Facebook:
                // Waits for the Facebook bridge, started with loginCoroutine as its parent. If the
                // callback leaves oauthToken empty, this step fails.
                yield return this.StartNestedCoroutine(LoginBridge.ExecuteFacebookLogin(
                    result =>
                    {
                        oauthToken = result;
                    }
                ), loginCoroutine);



                if (string.IsNullOrEmpty(oauthToken))
                {
                    allOk = false;
                }

                break;
            case LoginType.WeChat:
                yield return this.StartNestedCoroutine(LoginBridge.ExecuteWeChatLogin(
                    result =>
                    {
                        oauthToken = result;
                    },
                    error =>
                    {
                        // Only the WeChatNotInstalled error gets a localized message. Any other
                        // error leaves errorMessage empty, so the generic token error text is
                        // shown.
                        if (error == "WeChatNotInstalled")
                        {
                            GenericStringKeyData stringKey = GenericStringKeyData.GetOneNew(this, GenericStringKey.WeChatNotInstalled);
                            errorMessage = LocalizedStringsManager.main.GetString(stringKey);
                        }
                    }
                ), loginCoroutine);


                if (string.IsNullOrEmpty(oauthToken))
                {
                    allOk = false;
                }
                break;
            case LoginType.Apple:
                yield return this.StartNestedCoroutine(LoginBridge.ExecuteAppleLogin(
                    (result, publicNameResult, emailResult) =>
                    {
                        if (result != null)
                        {
                            oauthToken = result;
                            publicName = publicNameResult;
                            email = emailResult;
                        }
                    }
                ), loginCoroutine);

                if (string.IsNullOrEmpty(oauthToken))
                {
                    allOk = false;
                }
                break;
            case LoginType.Google:
                yield return this.StartNestedCoroutine(LoginBridge.ExecuteGoogleLogin(
                    result =>
                    {
                        if (result != null)
                        {
                            oauthToken = result;
                        }
                    }
                ), loginCoroutine);

                if (string.IsNullOrEmpty(oauthToken))
                {
                    allOk = false;
                }
                break;
            case LoginType.Selderex:
                // Uses the token passed in, such as the stored or fake one from CheckIfAutoLogin,
                // with no provider step.
                oauthToken = selderexToken;

                break;
            case LoginType.Metamask:

                #region Wait For JS Response
                yield return this.StartNestedCoroutine(LoginBridge.ExecuteMetamaskLogin(
                    (address, nonce, signed, showError) =>
                    {
                        showErrorAfterError = showError;
                        if (address != null && nonce != null && signed != null)
                        {
                            public_address = address;
                            login_nonce = nonce;
                            signed_nonce = signed;
                        }
                    }
                ), loginCoroutine);
                #endregion

                Debug.LogError("StartNestedCoroutine FINITO");

                if (string.IsNullOrEmpty(public_address) || string.IsNullOrEmpty(login_nonce) || string.IsNullOrEmpty(signed_nonce))
                {
                    allOk = false;
                }
                break;
        }

        #endregion


        #region WebCommunication

        if (allOk)
        {
            bool done = false;

            // Stops any earlier request on the shared asker so that its result cannot complete
            // this wait.
            selderexLoginAsker.Stop();
            allOk = false;

            Action<bool> callback = null;
            // The callback removes itself on its first call, so it fires once per request and
            // cannot change the flags of a later login.
            callback =
            (bool well) =>
            {
                done = true;
                allOk = well;

                selderexLoginAsker.LastDataRecivedChanged -= callback;
            };

            selderexLoginAsker.LastDataRecivedChanged += callback;

            // NoLogin sends no token and passes true in the tenth position. The social providers
            // pass whether the current UserData is a guest in that position. Email and Selderex
            // use the short form with email, password and public name; for Selderex those three
            // stay empty.
            switch (loginType)
            {
                case LoginType.Metamask:
                    selderexLoginAsker.Download(public_address, loginType, null, null, null, null, null, login_nonce, signed_nonce);
                    break;
                case LoginType.NoLogin:
                    selderexLoginAsker.Download(null, loginType, null, null, null, null, null, null, null, true);
                    break;
                case LoginType.Facebook:
                case LoginType.WeChat:
                case LoginType.Apple:
                case LoginType.Google:
                    selderexLoginAsker.Download(oauthToken, loginType, email, password, publicName, null, null, null, null, UserData.isGuest);
                    break;
                default:
                    selderexLoginAsker.Download(oauthToken, loginType, email, password, publicName);
                    break;
            }


            //Wait
            while (!done)
            {
                yield return null;
            }
        }
        else
        {
            // A provider failure ends the run here. The dialog appears only when no fail callback
            // was given and the bridge did not turn errors off, so callers with their own failure
            // handling get no popup. Setting Error then triggers the logout and the guest login
            // through the Status setter.
            Debug.LogError("LogIssues Provider ");

            if (showErrorAfterError && onLoginFailCallback == null)
            {
                LoginErrorTypeCallback(LoginErrorType.GetTokenError, errorMessage);
            }

            Status = UserManagerStatus.Error;
            onLoginFailCallback?.Invoke();

            doingAutomaticLogin = false;
            yield break;
        }

        #endregion




        #region Getting data and Parsing

        // The login is accepted only when both the transport result and the reply's own result
        // flag are true.
        if (allOk && selderexLoginAsker.lastSelderexLoginAskerData.result)
        {
            List<ProfileSelderexUserData> lst = selderexLoginAsker.lastSelderexLoginAskerData.userDataList;
            // For several profiles, one candidate UserData is built per entry from the current
            // UserData, parsed with that profile, and given the token at the same index. oauths
            // must therefore hold at least as many entries as userDataList.
            if (lst.Count > 1)
            {
                // More than one user profile
                List<string> oauths = selderexLoginAsker.lastSelderexLoginAskerData.oauths;
                List<UserData> lastSelderexLoginData = new List<UserData>();
                for (int i = 0; i < lst.Count; i++)
                {
                    UserData newUserDa = new UserData();
                    newUserDa = UserData;
                    newUserDa.ParseWebData(lst[i]);

                    newUserDa.oauthToken = oauths[i];
                    lastSelderexLoginData.Add(newUserDa);
                }

                if (loginProfileSelector != null)
                {
                    loginProfileSelector.SelectAProfile(availableUserData: lastSelderexLoginData,
                    (bool success, UserData selected) =>
                    {
                        if (success)
                        {
                            // A Selderex login leaves LastLoginType as it was, so a login with a
                            // saved token keeps the provider recorded by the earlier login in
                            // PlayerPrefs.
                            if (loginType != LoginType.Selderex)
                            {
                                LastLoginType = loginType;
                            }

                            newUserData = selected;
                            // RealLastLoginType is copied from the persisted type, so after a
                            // Selderex token login it still names the earlier provider.
                            newUserData.RealLastLoginType = LastLoginType;
                            selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.Done;
                            Debug.LogWarning("profile image : " + newUserData.user_pic_url);
                            // The flag is reset so the picture is loaded again for the chosen
                            // profile; the load sets it true once the image arrives.
                            newUserData.isSelderexImangeLoaded = false;

                            if (!newUserData.isSelderexImangeLoaded && !string.IsNullOrEmpty(newUserData.user_pic_url) && !newUserData.isGuest)
                            {
                                LoadUserImage(newUserData.user_pic_url);
                            }
                            UserData = newUserData;

                            // Storing the chosen profile's token lets CheckIfAutoLogin log in to
                            // that same profile next time. No Save follows here; PlayerPrefs is
                            // flushed by a later Save or by Unity on quit.
                            SystemPlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, newUserData.oauthToken);
                        }

                        Status = UserManagerStatus.LoggedIn;
                        onLoginSuccessCallback?.Invoke();
                    },
                    () =>
                    {
                        Status = UserManagerStatus.Error;
                        onLoginFailCallback?.Invoke();
                    }
                    );
                }
                else
                {
                    if (loginType != LoginType.Selderex)
                    {
                        LastLoginType = loginType;
                    }

                    // Without a selector the first profile is taken, and its picture is loaded the
                    // same way as in the selector path.
                    newUserData = lastSelderexLoginData[0];
                    newUserData.RealLastLoginType = LastLoginType;
                    selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.Done;
                    newUserData.isSelderexImangeLoaded = false;
                    if (!newUserData.isSelderexImangeLoaded && !string.IsNullOrEmpty(newUserData.user_pic_url) && !newUserData.isGuest)
                    {
                        LoadUserImage(newUserData.user_pic_url);
                    }
                    UserData = newUserData;

                    SystemPlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, newUserData.oauthToken);

                    Status = UserManagerStatus.LoggedIn;
                    onLoginSuccessCallback?.Invoke();
                }
            }
            else
            {
                // With a single profile, the current UserData is updated with the first token and
                // profile; this path starts no image load. It relies on both userDataList and
                // oauths holding at least one entry.
                if (loginType != LoginType.Selderex)
                {
                    LastLoginType = loginType;
                }

                newUserData = UserData;
                newUserData.oauthToken = selderexLoginAsker.lastSelderexLoginAskerData.oauths[0];
                newUserData.RealLastLoginType = LastLoginType;
                newUserData.ParseWebData(selderexLoginAsker.lastSelderexLoginAskerData.userDataList[0]);
                selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.Done;
                UserData = newUserData;

                SystemPlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, newUserData.oauthToken);

                Status = UserManagerStatus.LoggedIn;
                onLoginSuccessCallback?.Invoke();
            }



        }
        else
        {
            // A Selderex call that failed in transport with no error code is treated as temporary.
            // After one second the same login is started again with force, because this run's
            // status is still LoggingIn and an unforced Login would be refused. This path shows no
            // dialog and sets no Error, and nothing limits the number of retries.
            if (!allOk && loginType == LoginType.Selderex && string.IsNullOrEmpty(selderexLoginAsker.lastSelderexLoginAskerData.error_code))
            {
                Debug.LogError($"Gestito! Riprovo a fare Login perchè è fallita la chiamata e non ho nessun codice errore! ");
                yield return new WaitForSeconds(1);
                Login(loginType, signEmailClassData, selderexToken, onLoginSuccessCallback, onLoginFailCallback, true);
            }
            else
            {
                // Any other failure uses the server message, possibly empty, as the dialog text.
                // As on the provider path, the dialog appears only when no fail callback was given
                // and errors were not turned off.
                errorMessage = selderexLoginAsker.lastSelderexLoginAskerData.message;
                if (string.IsNullOrEmpty(selderexLoginAsker.lastSelderexLoginAskerData.error_code))
                {
                    Debug.LogError("LogIssues");
                }
                else
                {
                    Debug.LogError($"LogIssues {selderexLoginAsker.lastSelderexLoginAskerData.error_code}");
                }

                if (showErrorAfterError && onLoginFailCallback == null)
                {
                    LoginErrorTypeCallback(LoginErrorType.General, errorMessage);
                }

                Status = UserManagerStatus.Error;
                onLoginFailCallback?.Invoke();
            }

        }
        #endregion

        // Reached after success and after the server-failure branches; the provider-failure path
        // clears the flag itself before its yield break.
        doingAutomaticLogin = false;
    }
    /// <summary>Logout Current User Data.</summary>
    /// <param name="setStatus">Default True - Set user status to LoggedOut</param>
    /// <param name="retry">Default True - Retry to login as a NoLogin user</param>
    public void Logout(bool setStatus = true, bool retry = true)
    {
        // Raised before anything is cleared, so listeners can still read the current UserData and
        // token.
        LoggingOut();
        //Clear saved login data
        SystemPlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, "");
        SystemPlayerPrefs.SetString(UserKeys.LastLoginType, "");
        SystemPlayerPrefs.Save();

        // A guest's data is reset through the field, so UserDataUpdated is not raised. A
        // registered user's reset goes through the property and notifies listeners.
        if (UserData.isGuest)
        {
            _userData = new UserData();
        }
        else
        {
            UserData = new UserData();
        }
        // Writes and saves the NoLogin name over the empty string set above, so the next Awake
        // parses NoLogin without logging an error.
        LastLoginType = LoginType.NoLogin;
        if (setStatus)
            Status = UserManagerStatus.LoggedOut;

        // With both defaults the user ends up LoggedOut and a guest login starts at once.
        if (retry)
            Login(LoginType.NoLogin);
    }

    #region Balance
    /// <summary>
    /// Guests never request a balance. The reply arrives through OnLastGetBalanceDataChanged, which
    /// Awake subscribes to getBalanceAsker.
    /// </summary>
    public void UpdateBalance()
    {
        if (!UserData.isGuest)
        {
            getBalanceAsker.Download(UserData.LoginType, UserData.oauthToken);
        }

    }

    /// <summary>
    /// Only a successful reply writes the balance into UserData; a failed one leaves the old value
    /// and raises no event.
    /// </summary>
    protected void OnLastGetBalanceDataChanged(bool well)
    {
        if (well)
        {

            UserData toSet = UserData;
            toSet.selderexTokenBalance = getBalanceAsker.lastGetBalanceData;
            UserData = toSet;
        }
    }
    #endregion

    #region Update UserData
    /// <summary>
    /// Ignored for non-guests. A newer call stops the pending coroutine, and the new coroutine
    /// stops the shared asker before it sends its request.
    /// </summary>
    public void UpdateGuestPublicName(string newName)
    {
        if (UserData.isGuest)
        {
            if (updatePublicNameCoroutine != null)
            {
                StopCoroutine(updatePublicNameCoroutine);
            }

            updatePublicNameCoroutine = StartCoroutine(UpdatePublicNameCoroutine(newName));

        }
    }

    Coroutine updatePublicNameCoroutine;
    /// <summary>
    /// Sends the new name as the last argument of a Selderex request made with the current token,
    /// through the same asker logins use, so it also stops any login request running on that asker.
    /// On success the reply's first token and profile are parsed into UserData; on failure only an
    /// error is logged.
    /// </summary>
    IEnumerator UpdatePublicNameCoroutine(string newName)
    {
        selderexLoginAsker.Stop();

        UserData newUserData = new UserData();

        bool done = false;
        bool allOk = false;

        Action<bool> callback = null;
        callback =
        (bool well) =>
        {
            done = true;
            allOk = well;

            selderexLoginAsker.LastDataRecivedChanged -= callback;
        };

        selderexLoginAsker.LastDataRecivedChanged += callback;

        selderexLoginAsker.Download(UserData.oauthToken, LoginType.Selderex, null, null, null, null, null, null, null, true, newName);


        //Wait
        while (!done)
        {
            yield return null;
        }


        if (allOk && selderexLoginAsker.lastSelderexLoginAskerData.result)
        {
            newUserData = UserData;
            newUserData.oauthToken = selderexLoginAsker.lastSelderexLoginAskerData.oauths[0];
            newUserData.RealLastLoginType = LastLoginType;
            newUserData.ParseWebData(selderexLoginAsker.lastSelderexLoginAskerData.userDataList[0]);

            UserData = newUserData;
        }
        else
        {
            Debug.LogError("UpdatePublicName Issues");
        }
    }


    /// <summary>
    /// Manually update user token and last login token
    /// </summary>
    /// <param name="token"></param>
    public void UpdateUserToken(string token)
    {
        // Unlike login, this saves PlayerPrefs at once. It then assigns UserData so listeners see
        // the new token.
        var userData = UserData;
        userData.oauthToken = token;
        SystemPlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, token);
        SystemPlayerPrefs.Save();
        UserData = userData;
    }

    #endregion

    #region Update UserDataProfile
    /// <summary>
    /// Complete an existing user profile. Guest with username and password to became LorlaRo profile
    /// </summary>
    /// <param name="loginType"></param>
    /// <param name="username"></param>
    /// <param name="email"></param>
    /// <param name="password"></param>
    public void CompleteUserProfile(LoginType loginType, string username = null, string email = null, string password = null, Action<bool> callback = null)
    {
        // Username/password mode sends the current UserData token together with the new
        // credentials. Any running completion is stopped first, so only one runs at a time.
        if (completeUserProfileCoroutine != null)
        {
            this.StopNestableCoroutine(completeUserProfileCoroutine);
        }

        completeUserProfileCoroutine = null;
        this.StartNestableCoroutine(CompleteUserProfileCoroutine(loginType, CompleteMode.Username_Password, username, email, password, null, false, null, callback), ref completeUserProfileCoroutine);

    }

    /// <summary>
    /// Complete an existing user profile. Guest with Google / Facebook / Apple / Other Social Service to became LorlaRo profile
    /// </summary>
    /// <param name="loginType"></param>
    /// <param name="user_pair_uuid"></param>
    /// <param name="hardMode"></param>
    /// <param name="hardModeToken"></param>
    public void CompleteUserProfile(LoginType loginType, string user_pair_uuid = null, bool hardMode = false, string hardModeToken = null, Action<bool> callback = null)
    {
        // Social mode gets its token from a provider login, unless hardMode is set together with
        // hardModeToken, as the confirm button of the already-paired dialog does.
        if (completeUserProfileCoroutine != null)
        {
            this.StopNestableCoroutine(completeUserProfileCoroutine);
        }

        completeUserProfileCoroutine = null;
        this.StartNestableCoroutine(CompleteUserProfileCoroutine(loginType, CompleteMode.Social, null, null, null, user_pair_uuid, hardMode, hardModeToken, callback), ref completeUserProfileCoroutine);
    }

    NestableCoroutine completeUserProfileCoroutine;
    /// <summary>
    /// Raises OnCompleteUserProfileBegin, then runs one of the two modes against
    /// completeUserProfileAsker. Both modes end by calling onExitCallback with the server outcome
    /// and raising OnCompleteUserProfileEnd, on success as well as on failure. On success the
    /// reply's first token and profile are written into UserData.
    /// </summary>
    IEnumerator CompleteUserProfileCoroutine(LoginType loginType, CompleteMode completeMode, string username = null, string email = null, string password = null, string user_pair_uuid = null, bool hardMode = false, string hardModeToken = null, Action<bool> onExitCallback = null)
    {
        OnCompleteUserProfileBegin(loginType);



        completeUserProfileAsker.Stop();

        string errorMessage = "";

        UserData newUserData = new UserData();

        if (completeMode == CompleteMode.Social)
        {


            string oauthToken = "";
            bool allOk_token = true;

            // hardMode reuses the token passed in. WeChat always runs its own login again, even in
            // hardMode.
            if (loginType != LoginType.WeChat && !string.IsNullOrEmpty(hardModeToken) && hardMode)
            {
                oauthToken = hardModeToken;
            }
            else
            {
                // Each provider bridge runs under completeUserProfileCoroutine. An empty token
                // fails the token step, just as in LoginCoroutine.
                switch (loginType)
                {
                    case LoginType.Facebook:
                        yield return this.StartNestedCoroutine(LoginBridge.ExecuteFacebookLogin(
                        result =>
                        {
                            oauthToken = result;
                        }
                        ), completeUserProfileCoroutine, false);

                        if (string.IsNullOrEmpty(oauthToken))
                        {
                            allOk_token = false;
                        }
                        break;
                    case LoginType.WeChat:

                        yield return this.StartNestedCoroutine(LoginBridge.ExecuteWeChatLogin(
                        result =>
                        {
                            oauthToken = result;
                        },
                        error =>
                        {
                            if (error == "WeChatNotInstalled")
                            {
                                GenericStringKeyData stringKey = GenericStringKeyData.GetOneNew(this, GenericStringKey.WeChatNotInstalled);
                                errorMessage = LocalizedStringsManager.main.GetString(stringKey);
                            }
                        }
                        ), completeUserProfileCoroutine, false);

                        if (string.IsNullOrEmpty(oauthToken))
                        {
                            allOk_token = false;
                        }
                        break;
                    case LoginType.Apple:
                        yield return this.StartNestedCoroutine(LoginBridge.ExecuteAppleLogin(
                        (result, publicNameResult, emailResult) =>
                        {
                            if (result != null)
                            {
                                oauthToken = result;
                            }
                        }
                        ), completeUserProfileCoroutine, false);

                        if (string.IsNullOrEmpty(oauthToken))
                        {
                            allOk_token = false;
                        }
                        break;
                    case LoginType.Google:
                        yield return this.StartNestedCoroutine(LoginBridge.ExecuteGoogleLogin(
                        result =>
                        {
                            if (result != null)
                            {
                                oauthToken = result;
                            }
                        }
                        ), completeUserProfileCoroutine, false);

                        if (string.IsNullOrEmpty(oauthToken))
                        {
                            allOk_token = false;
                        }
                        break;
                }
            }

            bool allOk = false;

            #region WebCommunication

            if (allOk_token)
            {
                bool done = false;

                // Same once-only, self-removing callback pattern as in LoginCoroutine, here on
                // completeUserProfileAsker.
                Action<bool> callback = null;
                callback =
                (bool well) =>
                {
                    done = true;
                    allOk = well;

                    completeUserProfileAsker.LastDataRecivedChanged -= callback;
                };

                completeUserProfileAsker.LastDataRecivedChanged += callback;

                // Sends the token, login type, mode, hardMode flag and pairing id; username, email
                // and password are null in this mode.
                completeUserProfileAsker.Download(oauthToken, loginType, completeMode, hardMode, null, null, null, user_pair_uuid, null);


                //Wait
                while (!done)
                {
                    yield return null;
                }

                if (allOk && completeUserProfileAsker.lastSelderexLoginAskerData.result)
                {
                    newUserData = UserData;
                    newUserData.oauthToken = completeUserProfileAsker.lastSelderexLoginAskerData.oauths[0];
                    newUserData.RealLastLoginType = LastLoginType;
                    newUserData.ParseWebData(completeUserProfileAsker.lastSelderexLoginAskerData.userDataList[0]);
                    UserData = newUserData;
                }
                else
                {

                    // Failures are split by response code. An already-paired account gets a
                    // confirm dialog that retries in hardMode with the same token. Too many
                    // accounts gets a notice. Any other code shows the server message as a General
                    // error.
                    switch (completeUserProfileAsker.lastSelderexLoginAskerDataResponseCode)
                    {
                        case CompleteSocialProfileResponseCode.AccountAlreadyPresent:


                            string title = LocalizedStringsManager.main.GetString(ProfileStringKeyData.GetOne(this, ProfileStringKey.StartPairingWarningTitle));
                            string message = LocalizedStringsManager.main.GetString(ProfileStringKeyData.GetOne(this, ProfileStringKey.PairingWarning_AccountsAlreadyPaired));

                            // In the localized text, * is replaced by the provider name and # by
                            // the current display name. For example, with loginType Google every *
                            // becomes "Google".
                            message = message.Replace("*", loginType.ToString());
                            message = message.Replace("#", UserData.DisplayName);
                            UserInterfaceBridge.OpenSimpleDoubleDialogPopUp(
                                title,
                                message,
                                null,
                                () =>
                                {
                                    // Calls the social overload again with the token already
                                    // obtained, so the user signs in to the provider only once,
                                    // except on WeChat.
                                    CompleteUserProfile(loginType, user_pair_uuid, hardMode: true, hardModeToken: oauthToken);

                                },
                                null,
                                null,
                                false,
                                false,
                                false,
                                false,
                                null,
                                true
                                );

                            break;
                        case CompleteSocialProfileResponseCode.TooManyAccounts:

                            string titleStringKey = LocalizedStringsManager.main.GetString(ProfileStringKeyData.GetOne(this, ProfileStringKey.StartPairingWarningTitle));
                            string text = LocalizedStringsManager.main.GetString(ProfileStringKeyData.GetOne(this, ProfileStringKey.PairingWarning_TooManyPairedAccounts));


                            text = text.Replace("*", loginType.ToString());

                            UserInterfaceBridge.OpenSimpleDialogPopUp(
                                titleStringKey,
                                text,
                                null,
                                null,
                                false,
                                false,
                                false,
                                true,
                                false,
                                null,
                                true
                                );
                            break;
                        default:
                            errorMessage = completeUserProfileAsker.lastSelderexLoginAskerData.message;
                            LoginErrorTypeCallback(LoginErrorType.General, errorMessage);


                            break;
                    }

                    Debug.LogError("UpdatePublicName Issues");


                }
            }
            else
            {
                // The Unknown branch always shows the localized LoginError text, so a WeChat
                // not-installed message in errorMessage is not displayed here.
                LoginErrorTypeCallback(LoginErrorType.Unknown, errorMessage);
            }

            // When the token step failed, this receives false because allOk keeps its initial
            // value.
            onExitCallback?.Invoke(allOk);

            OnCompleteUserProfileEnd();
            #endregion

        }
        else if (completeMode == CompleteMode.Username_Password)
        {
            bool done = false;

            bool allOk = false;
            Action<bool> callback = null;
            callback =
            (bool well) =>
            {
                done = true;
                allOk = well;

                completeUserProfileAsker.LastDataRecivedChanged -= callback;
            };

            completeUserProfileAsker.LastDataRecivedChanged += callback;

            // Uses the token of the current UserData, which for a guest is the guest's own token.
            completeUserProfileAsker.Download(UserData.oauthToken, loginType, completeMode, false, username, email, password, null, null);


            //Wait
            while (!done)
            {
                yield return null;
            }

            if (allOk && completeUserProfileAsker.lastSelderexLoginAskerData.result)
            {
                newUserData = UserData;
                newUserData.oauthToken = completeUserProfileAsker.lastSelderexLoginAskerData.oauths[0];
                newUserData.RealLastLoginType = LastLoginType;
                newUserData.ParseWebData(completeUserProfileAsker.lastSelderexLoginAskerData.userDataList[0]);
                UserData = newUserData;
                // A successful reply may carry a message, which is shown in a dialog titled
                // Title_Message.
                if (!string.IsNullOrEmpty(completeUserProfileAsker.lastSelderexLoginAskerData.message))
                {
                    UserInterfaceBridge.OpenSimpleDialogPopUp(
                    titleStringKey: DialogsStringKey.Title_Message,
                    text: completeUserProfileAsker.lastSelderexLoginAskerData.message
                    );
                }
            }
            else
            {
                errorMessage = completeUserProfileAsker.lastSelderexLoginAskerData.message;
                LoginErrorTypeCallback(LoginErrorType.General, errorMessage);
            }

            onExitCallback?.Invoke(allOk);

            OnCompleteUserProfileEnd();
        }

    }
    #endregion

    #region Get UserData

    /// <summary>
    /// Call this if you need to LoadData
    /// </summary>
    public void LoadData(Action success = null, bool forceReloadImage = false)
    {


        // Clears the loaded flag through the property, which notifies listeners at once; the flag
        // then lets the next Loaded image event rebuild the sprite.
        if (forceReloadImage)
        {
            UserData toSet = UserData;
            toSet.isSelderexImangeLoaded = false;
            UserData = toSet;
        }

        // Any earlier fetch is stopped even when no new one starts. Fetching runs only while
        // LoggedIn, so in any other state this call only cancels.
        if (getUserDataCoroutine != null)
        {
            this.StopNestableCoroutine(getUserDataCoroutine);
        }

        if (Status == UserManagerStatus.LoggedIn)
        {
            this.StartNestableCoroutine(LoadUserDataCoroutine(success), ref getUserDataCoroutine);

        }
    }



    protected IEnumerator LoadUserDataCoroutine(Action success)
    {
        // Set before the two-frame wait, so listeners can see that a fetch is pending.
        selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.Asking;

        //Wait
        yield return null;
        yield return null;

        // When no asker is assigned, one is added to this GameObject on first use and given its
        // default URLs.
        if (selderexUserProfileInfoAsker == null)
        {
            selderexUserProfileInfoAsker = gameObject.AddComponent<SelderexUserProfileInfoAsker>();
            selderexUserProfileInfoAsker.SetSelderexDefautUrls();
        }

        selderexUserProfileInfoAsker.Stop();
        bool done = false;
        bool allOk = false;

        Action<bool> callback = null;
        callback =
                (bool result) =>
                {

                    done = true;
                    allOk = result;

                    selderexUserProfileInfoAsker.LastDataRecivedChanged -= callback;
                };

        selderexUserProfileInfoAsker.LastDataRecivedChanged += callback;

        // The request id combines a fixed prefix with the user's Uuid.
        selderexUserProfileInfoAsker.id = "selderexUserProfileInfo_"+UserData.Uuid;
        selderexUserProfileInfoAsker.Download(UserData.oauthToken);

        //Wait
        while (!done)
        {
            yield return null;
        }

        if (allOk)
        {
            if (selderexUserProfileInfoAsker.lastDataRecived.result)
            {
                ProfileSelderexUserData selderexUserProfileData;
                selderexUserProfileData = selderexUserProfileInfoAsker.lastDataRecived.userProfile;

                UserData toSet = UserData;

                toSet.ParseWebData(selderexUserProfileData);

                selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.Done;

                UserData = toSet;
            }
            else
            {

                selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.ToDo;
                Debug.Log("Error data non detacded");
                UserData = UserData;
            }

            if (success != null)
                success();

        }
        else
        {
            // A transport failure retries through LoadData after two seconds. It keeps repeating
            // while the status stays LoggedIn, and success runs only after a transport success.
            selderexUserDataLoadingStatus = SelderexUserDataLoadingStatus.ToDo;
            yield return new WaitForSeconds(2);
            Debug.Log("Error data non detacded");
            LoadData(success);
        }
    }



    /// <summary>
    /// Only one image load runs at a time; LoadUserImage stops the previous one before starting the
    /// next.
    /// </summary>
    Coroutine imageCoroutine;

    public void LoadUserImage(string url)
    {
        if (imageCoroutine != null)
        {
            StopCoroutine(imageCoroutine);
        }
        imageCoroutine = StartCoroutine(SelderexUrlImage(url));
    }

    IEnumerator SelderexUrlImage(string url)
    {
        // The LoadableObjectAsker on this GameObject is reused across loads, and
        // LoadableObjectNoLongerNeeded is called on it before each new request.
        LoadableObjectAsker loadableObjectAsker = gameObject.GetOrAddComponent<LoadableObjectAsker>();

        loadableObjectAsker.loadableObjectsManager = SelderexLoadableObjectsManager.mainSelderexGeneral;

        loadableObjectAsker.LoadableObjectNoLongerNeeded();

        LoadableObject loadableObject = new LoadableObject();
        // The id is derived from the URL by GetCleanedStringReplacing_, so the same URL always
        // gives the same loadable object id.
        loadableObject.Id = url.GetCleanedStringReplacing_(false);

        loadableObject.Url = url;
        loadableObject.LoadType = LoadType.WebComunication;
        loadableObject.ResourcesObjectType = ResourcesObjectType.Texture;
        loadableObject.WebObjectType = WebCommunicationHandlerType.Texture;

        Debug.Log("URL IMAGE profile " + url);

        bool done = false;

        // Only Loaded and Error end the wait; Unloaded and Loading leave done false.
        Action<LoadableObjectStatus> loadableObjectAskerStatusCallback =
        (LoadableObjectStatus status) =>
        {
            switch (status)
            {
                case LoadableObjectStatus.Unloaded:
                    break;
                case LoadableObjectStatus.Loaded:


                    var toSet = UserData;

                    // Skipped if the flag is already true.
                    if (toSet.isSelderexImangeLoaded == false)
                    {
                        var texture = loadableObjectAsker.LoadableObject.Object as Texture2D;
                        // The sprite covers the whole texture, with its pivot at the bottom-left
                        // corner because new Vector2() is (0, 0).
                        var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
                        toSet.userImage = sprite;

                        // Once set, further Loaded events leave the sprite alone until the flag is
                        // cleared again, as the login paths and LoadData's forceReloadImage do.
                        toSet.isSelderexImangeLoaded = true;

                        UserData = toSet;
                    }


                    done = true;

                    break;
                case LoadableObjectStatus.Loading:


                    break;
                case LoadableObjectStatus.Error:

                    Debug.Log($"LoadableObjectStatus error profile image");
                    done = true;

                    break;
            }
        };

        // Subscribed before the request, so a status change reported during AskForALoadableObject
        // is not missed.
        loadableObjectAsker.OnLoadableObjectStatusChangedEvent += loadableObjectAskerStatusCallback;

        loadableObjectAsker.AskForALoadableObject(loadableObject);

        //Wait
        while (!done)
        {
            yield return null;
        }

        Debug.Log("Image Loaded Meaby");
    }
    #endregion

    #region Utility

    public static string HashMD5(string stringToHash)
    {
        return stringToHash;
    }



    #endregion
    #region Enum
    public enum SelderexUserDataLoadingStatus
    {
        ToDo,
        Asking,
        Done
    }
    #endregion
}
