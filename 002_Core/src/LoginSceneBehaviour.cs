/*
 * Holds the login scene until language XML, login and server status all allow it, then lets a
 * preloaded Main scene activate and destroys itself. Start optionally loads the manager scene
 * additively, subscribes to service-status and user events, and begins ChangeSceneCoroutine. That
 * coroutine starts loading Main asynchronously with activation held back. Three flags set by event
 * handlers gate ReadyForLoad: finishedTryingToUpdateXML from the XML loader,
 * allowChangeScene_AfterLogin from a LoggedIn status, and blockChangeScene_CauseInfoOrStatus,
 * which only CheckUnlockLoading clears. Once all three allow it, the coroutine calls
 * AllowSceneChange, waits for the change to end and calls SceneChanged.
 */
using LorlaRo.Common;
using LorlaRo.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginSceneBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static LoginSceneBehaviour main;

    [Header("Manage Core Scene")]
    public bool loadManagerScene = true;
    public string managerSceneName = "CoreManagers";

    public bool allowChangeScene_AfterLogin;

    public bool blockChangeScene_CauseInfoOrStatus;

    /// <summary>
    /// Static, so it is shared across instances; nothing here resets it to false once it is set.
    /// </summary>
    public static bool finishedTryingToUpdateXML;

    public ServiceStatusData lastAppStatusAskerData;

    public bool errorDetected;

    public GameObject all;

    protected virtual void Awake()
    {
        main = this;
        // DontDestroyOnLoad only applies to root objects, so the parent is cleared first; staying
        // alive through the Main load lets the coroutine reach SceneChanged.
        transform.SetParent(null);
        DontDestroyOnLoad(this);

        allowChangeScene_AfterLogin = false;

        // Starts blocked and stays so until CheckUnlockLoading finds both the info data and the
        // service status acceptable.
        blockChangeScene_CauseInfoOrStatus = true;
        OverBaseInfoManager.SelderexInfoDataChanged += OnSelderexAppInfoDataChanged;
        XMLLangLoader.FinishedTryingToUpdateXML += OnFinishedTryingToUpdateXML;
    }

    protected virtual IEnumerator Start()
    {
        if (loadManagerScene)
        {
            SceneManager.LoadScene(managerSceneName, LoadSceneMode.Additive);

            // SceneManager.LoadScene finishes in the next frame, so waiting one frame lets the
            // manager scene exist before `all` is shown.
            yield return null;

            all.SetActive(true);
        }

        SelderexServerServiceCenterManager.ServiceStatusAskerUpdated += OnAppStatusUpdated;

        StartCoroutine(ChangeSceneCoroutine());

        // If the user is already logged in, the handler is called directly, because the status
        // event would not fire again for that state.
        if (UserManager.main.Status == UserManagerStatus.LoggedIn)
        {
            OnUserManagerStatusChanged(UserManager.main.Status);
        }
        else
        {
            UserManager.UserManagerStatusChanged += OnUserManagerStatusChanged;
        }



        // Runs the info check once by hand in case the info data was already loaded before the
        // subscription made in Awake.
        OnSelderexAppInfoDataChanged();
    }

    protected void OnDestroy()
    {
        UserManager.UserManagerStatusChanged -= OnUserManagerStatusChanged;
        XMLLangLoader.FinishedTryingToUpdateXML -= OnFinishedTryingToUpdateXML;
        OverBaseInfoManager.SelderexInfoDataChanged -= OnSelderexAppInfoDataChanged;
        SelderexServerServiceCenterManager.ServiceStatusAskerUpdated -= OnAppStatusUpdated;
    }

    protected void OnSelderexAppInfoDataChanged()
    {
        if (SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.result)
        {
            SingletonOver<AppSettingManager>.Main.WebServiceVersion = (WebServiceVersion)SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.webSystemData.webServiceVersion;

            CheckUnlockLoading();
        }
    }

    protected void OnFinishedTryingToUpdateXML()
    {
        finishedTryingToUpdateXML = true;
    }

    protected void OnAppStatusUpdated(bool good, ServiceStatusData appStatusAskerData)
    {
        CheckUnlockLoading();
    }

    protected void CheckUnlockLoading()
    {
        SelderexServerServiceCenterManager selderexAvatarServiceCenterManager;


        // The cast gives null when the main service is not a SelderexServerServiceCenterManager,
        // and the null check below then keeps the block.
        selderexAvatarServiceCenterManager = ServerServiceCenterProvider.MainServerService as SelderexServerServiceCenterManager;



        if (
            SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.result
            &&
            selderexAvatarServiceCenterManager != null && selderexAvatarServiceCenterManager.LastServiceStatusData.result)
        {
            // ForceUpdate, Maintenance and any unlisted type return early and leave the scene
            // change blocked; None, RecommendedUpdate and IndependentMessage fall through and
            // unlock it.
            switch (selderexAvatarServiceCenterManager.LastServiceStatusData.appStatusMessageType)
            {
                case ServiceStatusData.AppStatusMessageType.None:
                    break;
                case ServiceStatusData.AppStatusMessageType.ForceUpdate:
                    return;
                case ServiceStatusData.AppStatusMessageType.RecommendedUpdate:
                    break;
                case ServiceStatusData.AppStatusMessageType.Maintenance:
                    return;
                case ServiceStatusData.AppStatusMessageType.IndependentMessage:
                    break;
                default:
                    return;
            }

            blockChangeScene_CauseInfoOrStatus = false;
        }
    }



    protected virtual void OnUserManagerStatusChanged(UserManagerStatus userManagerStatus)
    {
        if (userManagerStatus == UserManagerStatus.LoggedIn)
        {
            allowChangeScene_AfterLogin = true;
        }

        if (userManagerStatus == UserManagerStatus.Error)
        {
            // An error does not stop the scene change; it only makes SceneChanged log an error
            // before destroying this object.
            errorDetected = true;
        }
    }

    IEnumerator ChangeSceneCoroutine(bool startChangeScene = true)
    {

        if (startChangeScene)
        {

            yield return null;
            // Waits out any scene change already in progress, so the Main load is not started on
            // top of it.
            while (ChangeSceneManager.main.ChangeSceneStatus == ChangeSceneStatus.Changing)
            {
                yield return null;
            }
            yield return null;

            SceneName sceneName = SceneName.Main;

            // Loads Main in the background without activating it, so loading overlaps with waiting
            // for the gate flags.
            ChangeSceneManager.main.ChangeScene(sceneName, async: true, allowSceneActivation: false);

            yield return null;
        }

        while (!ReadyForLoad())
        {
            yield return null;
        }

        // Releases the held activation; the loop below then waits for the change to complete
        // before SceneChanged runs.
        ChangeSceneManager.main.AllowSceneChange();

        while (ChangeSceneManager.main.ChangeSceneStatus == ChangeSceneStatus.Changing)
        {
            yield return null;
        }
        yield return null;

        SceneChanged();
    }

    protected virtual bool ReadyForLoad()
    {
        return finishedTryingToUpdateXML && allowChangeScene_AfterLogin && !blockChangeScene_CauseInfoOrStatus;
    }

    protected virtual void SceneChanged()
    {
        // Both branches destroy this object; the error branch only adds a log line.
        if(errorDetected)
        {
            Debug.LogError("errorDetected");
            Destroy(gameObject);
            return;
        }

        Destroy(gameObject);
    }
}
