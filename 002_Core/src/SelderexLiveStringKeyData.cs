/*
 * Puts a SelderexLive key on a GameObject for routing to the SelderexLive provider. The helpers
 * stamp the type directly because Awake is deferred for components added to inactive objects.
 * GetOne reuses the first existing component, or creates one, and its overload overwrites that
 * component's key. GetOneNew keeps one component per key: it returns a component whose key already
 * matches, or adds another component to the same object.
 */
using BetterInspectorForEnums;
using UnityEngine;

/// <summary>
/// Key component for the SelderexLive area. The type is set in the editor, on Awake and by the helpers.
/// </summary>
public class SelderexLiveStringKeyData : StringKeyData
{
    [SerializeField, BetterEnum]
	public SelderexLiveStringKey selderexLiveStringKey;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexLive;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexLive;
    }

    protected void UpdateGroupStringKeyDataType()
    { 
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexLive;
    }

    public static SelderexLiveStringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        SelderexLiveStringKeyData stringKeyData = null;
        // An existing component wins over creating a new one, whatever key it holds.
        stringKeyData = monoBehaviour.GetComponent<SelderexLiveStringKeyData>();

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexLiveStringKeyData>();
        }
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static SelderexLiveStringKeyData GetOne( MonoBehaviour monoBehaviour, SelderexLiveStringKey selderexLiveStringKey)
    {
        SelderexLiveStringKeyData stringKeyData = GetOne( monoBehaviour );
        // Changing the key here changes it for everything already using this component.
        stringKeyData.selderexLiveStringKey = selderexLiveStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static SelderexLiveStringKeyData GetOneNew( MonoBehaviour monoBehaviour, SelderexLiveStringKey selderexLiveStringKey)
    {
        SelderexLiveStringKeyData stringKeyData = null;
        foreach(SelderexLiveStringKeyData sk in monoBehaviour.GetComponents< SelderexLiveStringKeyData >())
        {
            // When several components share the key, the first in GetComponents order is taken.
            if(sk.selderexLiveStringKey == selderexLiveStringKey)
            {
                stringKeyData = sk;
                break;
            }
        }

        if(stringKeyData == null)
        {
            // A new component is added even when others of this type exist with different keys.
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexLiveStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.selderexLiveStringKey = selderexLiveStringKey;
        }
        return stringKeyData;
    }
}
