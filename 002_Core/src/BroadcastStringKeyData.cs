/*
 * Component holding one BroadcastStringKey, which sets the inherited group type to Broadcast both
 * in the editor (OnValidate) and at runtime (Awake). The static helpers put such a component on a
 * MonoBehaviour's GameObject. GetOne reuses the first one found and adds one only when there is
 * none. GetOneNew reuses a component only if it already holds the requested key, so several keys
 * can sit on one object.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class BroadcastStringKeyData : StringKeyData
{
    [BetterEnum]
    [SerializeField]
    BroadcastStringKey broadcastStringKey;

    public BroadcastStringKey BroadcastStringKey { get => broadcastStringKey; set => broadcastStringKey = value; }


    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Broadcast;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Broadcast;
    }
    public static BroadcastStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        BroadcastStringKeyData stringKeyData = monoBehaviour.GetComponent<BroadcastStringKeyData>();
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<BroadcastStringKeyData>();
        }
        return stringKeyData;
    }
    public static BroadcastStringKeyData GetOne(MonoBehaviour monoBehaviour, BroadcastStringKey broadcastStringKey)
    {
        BroadcastStringKeyData stringKeyData = GetOne(monoBehaviour);
        // Overwrites the key of the component GetOne returned, even one that already held another
        // key.
        stringKeyData.BroadcastStringKey = broadcastStringKey;

        return stringKeyData;
    }
    public static BroadcastStringKeyData GetOneNew(MonoBehaviour monoBehaviour, BroadcastStringKey broadcastStringKey)
    {
        BroadcastStringKeyData stringKeyData = null;
        // Example: with components holding keys A and B, asking for B returns the second one, and
        // asking for C adds a third.
        BroadcastStringKeyData[] broadcastStringKeyDatas = monoBehaviour.GetComponents<BroadcastStringKeyData>();
        foreach (BroadcastStringKeyData broadcastStringKeyData in broadcastStringKeyDatas)
        {
            if (broadcastStringKeyData.BroadcastStringKey == broadcastStringKey)
            {
                stringKeyData = broadcastStringKeyData;
                break;
            }
        }

        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<BroadcastStringKeyData>();
            stringKeyData.BroadcastStringKey = broadcastStringKey;
        }

        return stringKeyData;
    }
}
