/*
 * Abstract base for sources of server-channel MQTT messages; subclasses call
 * TriggerNewServerMqttMessageFromServerChannel to hand a JSON node to every static subscriber.
 */
using System;
using UnityEngine;

[DefaultExecutionOrder(AppInitializationManager.EXTREME_PRIORITY_EXECUTION_ORDER)]
public abstract class ServerCommunicatoinDataManager : MonoBehaviour
{
    public static event Action<SimpleJSON.JSONNode> NewServerMqttMessageFromServerChannel = s => { };

    protected void TriggerNewServerMqttMessageFromServerChannel(SimpleJSON.JSONNode json)
    {
        NewServerMqttMessageFromServerChannel(json);
    }
}
