/*
 * Polls the service status through a ServiceStatusAsker and rebroadcasts each result on the static
 * ServiceStatusAskerUpdated event. Start subscribes to server-channel MQTT messages and, when
 * checkServiceStatus is set, begins repeated AskAppStatusMessage calls. A successful answer
 * cancels the polling. A server-channel message tagged MAINTENANCE or REFRESHSTATUS, or an
 * UpdateData call, cancels the polling and restarts it with the full repeatRate.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ServiceStatusAsker))]
[DefaultExecutionOrder(AppInitializationManager.BEFORE_AWAKE_EXECUTION_ORDER)]
public class SelderexServerServiceCenterManager : ServerServiceCenterManager, IUpdateData
{
    [Header("AppStatusControl")]
    public bool checkServiceStatus = true;
    public float startDelay = 0.5f;
    public float repeatRate = 10f;
    public ServiceStatusAsker appStatusAsker;
    public static event Action<bool, ServiceStatusData> ServiceStatusAskerUpdated = (s, x) => { };
    public event Action SetLastUpdateTime;

    public ServiceStatusData LastServiceStatusData { get => appStatusAsker.lastServiceStatusData; }

    #region MonoBehaviour Methods
    protected void OnValidate()
    {
        // Pins the service type to ServerService.SELDEREX whenever the component is edited, so
        // Register files this manager under that type.
        _serverService = ServerService.SELDEREX;
    }
    protected void Awake()
    {
        base.Awake();
    }
    protected void OnDestroy()
    {
        base.OnDestroy();
        // Both the string-based invoke and the static event subscription are removed here;
        // otherwise the static event would keep calling into this destroyed component.
        CancelInvoke("AskAppStatusMessage");
        ServerCommunicatoinDataManager.NewServerMqttMessageFromServerChannel -= OnNewServerMqttMessageFromServerChannel;
    }

    protected void Start()
    {
        ServerCommunicatoinDataManager.NewServerMqttMessageFromServerChannel += OnNewServerMqttMessageFromServerChannel;
        if (appStatusAsker == null)
        {
            // Without an assigned asker, one is fetched or added on this GameObject and pointed at
            // the SELDEREX default URLs.
            appStatusAsker = gameObject.GetOrAddComponent<ServiceStatusAsker>();
            appStatusAsker.SetSelderexDefautUrls();
        }
        if (checkServiceStatus)
        {
            // The first schedule uses a tenth of repeatRate: with the defaults it starts after 0.5
            // s and repeats every 1 s, whereas the restarts below repeat every 10 s.
            InvokeRepeating("AskAppStatusMessage", startDelay, repeatRate / 10f);
        }
    }
    public void AskAppStatusMessage()
    {
        SetLastUpdateTime();
        // Removing the handler before adding it keeps a single subscription, however many polls
        // start while earlier ones are still pending.
        appStatusAsker.LastAppStatusMessageChanged -= OnLastAppStatusMessageChanged;
        appStatusAsker.LastAppStatusMessageChanged += OnLastAppStatusMessageChanged;
        appStatusAsker.Download(Application.version, LanguagesManager.main.GetActualLanguageUniversalCode());
    }
    /// <summary>
    /// Unsubscribes after one answer and stops polling only on success, so after a failure the
    /// repeating invoke keeps asking.
    /// </summary>
    protected void OnLastAppStatusMessageChanged(bool good)
    {
        appStatusAsker.LastAppStatusMessageChanged -= OnLastAppStatusMessageChanged;
        ServiceStatusAskerUpdated(good, appStatusAsker.lastServiceStatusData);
        if (good) CancelInvoke("AskAppStatusMessage");
    }
    protected void OnNewServerMqttMessageFromServerChannel(SimpleJSON.JSONNode node)
    {
        SimpleJSON.JSONNode userNode = node["user"];
        Debug.Log(userNode.Value);
        // Only messages whose user field is "server" are acted on; the tag is upper-cased before
        // the case-sensitive Enum.IsDefined check, so "maintenance" matches MAINTENANCE.
        if (userNode == "server")
        {
            string tagString = (string)node["tag"];
            if (!string.IsNullOrEmpty(tagString))
            {
                tagString = tagString.ToUpper();
                if (Enum.IsDefined(typeof(ServerTagType), tagString))
                {
                    ServerTagType serverTagType = (ServerTagType)System.Enum.Parse(typeof(ServerTagType), tagString);
                    switch (serverTagType)
                    {
                        case ServerTagType.None:
                            break;
                        case ServerTagType.MAINTENANCE:
                            CancelInvoke("AskAppStatusMessage");
                            if (checkServiceStatus)
                            {
                                InvokeRepeating("AskAppStatusMessage", startDelay, repeatRate);
                            }
                            break;
                        case ServerTagType.REFRESHSTATUS:
                            CancelInvoke("AskAppStatusMessage");
                            if (checkServiceStatus)
                            {
                                InvokeRepeating("AskAppStatusMessage", startDelay, repeatRate);
                            }
                            break;
                    }
                }
            }
        }

    }

    public void UpdateData(SimpleJSON.JSONNode msg)
    {
        CancelInvoke("AskAppStatusMessage");
        if (checkServiceStatus)
        {
            InvokeRepeating("AskAppStatusMessage", startDelay, repeatRate);
        }
    }
    #endregion MonoBehaviour Methods
    #region Other Methods
    public enum ServerTagType
    {
        None, MAINTENANCE, REFRESHSTATUS
    }
    #endregion Other Methods
}
