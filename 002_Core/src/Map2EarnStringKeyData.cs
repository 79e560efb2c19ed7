/*
 * Attaches a MapToEarn key to a GameObject so LocalizedStringsManager can route it to the
 * MapToEarn provider. The group type is set again in every helper because Awake has not yet run on
 * a component just added to an inactive object. GetOne reuses the first component of this type or
 * adds one. GetOneNew looks for a component already holding the given key and adds a new one only
 * when none does, so one object can carry several keys.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class Map2EarnStringKeyData : StringKeyData
{
    [SerializeField, BetterEnum]
	public Map2EarnStringKey mapToEarnStringKey;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MapToEarn;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MapToEarn;
    }

    public static Map2EarnStringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        Map2EarnStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<Map2EarnStringKeyData>();

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<Map2EarnStringKeyData>();
        }
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static Map2EarnStringKeyData GetOne( MonoBehaviour monoBehaviour, Map2EarnStringKey mapToEarnStringKey)
    {
        Map2EarnStringKeyData stringKeyData = GetOne( monoBehaviour );
        // The reused component's key is overwritten, so every caller sharing that component now
        // sees the new key.
        stringKeyData.mapToEarnStringKey = mapToEarnStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static Map2EarnStringKeyData GetOneNew( MonoBehaviour monoBehaviour, Map2EarnStringKey mapToEarnStringKey)
    {
        Map2EarnStringKeyData stringKeyData = null;
        foreach(Map2EarnStringKeyData sk in monoBehaviour.GetComponents< Map2EarnStringKeyData >())
        {
            if(sk.mapToEarnStringKey == mapToEarnStringKey)
            {
                stringKeyData = sk;
                break;
            }
        }

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<Map2EarnStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.mapToEarnStringKey = mapToEarnStringKey;
        }
        return stringKeyData;
    }
    protected void UpdateGroupStringKeyDataType()
    { 
        _groupStringKeyDataType = GroupStringKeyDataType.MapToEarn;
    }

}
