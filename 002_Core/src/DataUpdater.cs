/*
 * Asks a linked IUpdateData component to refresh in two cases. The first is when the app resumes
 * and more than maxUpdateDataRealtimeSinceStartup seconds have passed since the last recorded
 * update. The second is when an MQTT message from the server carries a tag matching serverTag. The
 * target reports each update through SetLastUpdateTime, which stamps the time the resume check
 * uses. Handlers added in Awake are removed in OnDestroy.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class DataUpdater : MonoBehaviour
{
    [Header("Update Data")]
    [SerializeField]
    protected double lastUpdateDataRealtimeSinceStartup;

    /// <summary>
    /// This is a MonoBehaviour field because Unity does not serialize interface fields; Awake casts
    /// it to IUpdateData.
    /// </summary>
    [SerializeField]
    protected MonoBehaviour updateOldDataReference;
    [SerializeField]
    protected IUpdateData updateOldData;

    [Header("Listen to MQTT")]
    [SerializeField]
    protected bool registerToMqtt;
    public string serverTag;

    /// <summary>
    /// Stays false until Start, so resume events that come before Start trigger no refresh.
    /// </summary>
    [SerializeField]
    protected bool isStarted;

    [SerializeField]
    protected double maxUpdateDataRealtimeSinceStartup = 1800; // 30 mins

    [ContextMenu("TestApplicationPause")]
    protected void TestApplicationPause()
    {
        OnApplicationPause(false);
    }

    protected void OnApplicationPause(bool pause)
    {
        // Example: last update at 100 s and resume at 2000 s gives 1900 > 1800, so data refreshes.
        // Resume at 1800 s gives 1700, so nothing happens. The stamp starts at 0, so a resume
        // after 30 minutes of runtime refreshes even if no update was ever recorded.
        if (!pause && isStarted &&
            Time.realtimeSinceStartupAsDouble - lastUpdateDataRealtimeSinceStartup > maxUpdateDataRealtimeSinceStartup)
        {
            // Passes no payload, unlike the MQTT path, which passes the message's msg node.
            updateOldData.UpdateData(null);
        }
    }

    protected void Awake()
    {
        updateOldData = updateOldDataReference as IUpdateData;

        if (updateOldData != null)
        {
            updateOldData.SetLastUpdateTime += OnSetLastUpdateTime;
        }

        if (registerToMqtt)
        {
            ServerCommunicatoinDataManager.NewServerMqttMessageFromServerChannel += OnNewServerMqttMessageFromServerChannel;
        }
    }

    void Start()
    {
        isStarted = true;
    }

    protected void OnDestroy()
    {
        if (updateOldData != null)
        {
            updateOldData.SetLastUpdateTime -= OnSetLastUpdateTime;
        }

        // Removed without a check; removing a handler that was never added is harmless for C#
        // events.
        ServerCommunicatoinDataManager.NewServerMqttMessageFromServerChannel -= OnNewServerMqttMessageFromServerChannel;
    }

    protected void OnSetLastUpdateTime()
    {
        lastUpdateDataRealtimeSinceStartup = Time.realtimeSinceStartupAsDouble;
    }

    protected void OnNewServerMqttMessageFromServerChannel(JSONNode node)
    {
        if (serverTag != null)
        {
            JSONNode user = node["user"];
            Debug.Log(user.Value);
            // Only messages whose user field is "server" are handled.
            if (user == "server")
            {
                string tag = (string)node["tag"];

                if (!string.IsNullOrEmpty(tag))
                {
                    tag = tag.ToUpper();
                    // Both sides are uppercased, so the tag match ignores case.
                    if (tag == serverTag.ToUpper())
                    {
                        updateOldData.UpdateData(node["msg"]);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("No serverTag");
        }
    }
}
