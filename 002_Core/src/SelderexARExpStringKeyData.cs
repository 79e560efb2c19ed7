/*
 * Marks a GameObject with a SelderexARExp key for routing to that area's provider. The helpers
 * stamp the type themselves because a component added to an inactive object has not yet run Awake.
 * GetOne works with the single first component of this type and replaces its key in the overload.
 * GetOneNew treats each key as its own component, adding one only when no existing component
 * already holds that key.
 */
using UnityEngine;

/// <summary>
/// Key component for the SelderexARExp area. The type is set in the editor, on Awake and by the helpers.
/// </summary>
public class SelderexARExpStringKeyData : StringKeyData
{
    [SerializeField]
	public SelderexARExpStringKey selderexARExpStringKey;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexARExp;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexARExp;
    }

    protected void UpdateGroupStringKeyDataType()
    { 
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexARExp;
    }

    public static SelderexARExpStringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        SelderexARExpStringKeyData stringKeyData = null;
        // An existing component is reused as is. Only when none exists is a new one added, and its
        // key starts at the enum default.
        stringKeyData = monoBehaviour.GetComponent<SelderexARExpStringKeyData>();

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexARExpStringKeyData>();
        }
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    
    public static SelderexARExpStringKeyData GetOne( MonoBehaviour monoBehaviour, SelderexARExpStringKey selderexARExpStringKey)
    {
        SelderexARExpStringKeyData stringKeyData = GetOne( monoBehaviour );
        // The key is changed on the shared component, so every text bound to it switches too.
        stringKeyData.selderexARExpStringKey = selderexARExpStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static SelderexARExpStringKeyData GetOneNew( MonoBehaviour monoBehaviour, SelderexARExpStringKey selderexARExpStringKey)
    {
        SelderexARExpStringKeyData stringKeyData = null;
        foreach(SelderexARExpStringKeyData sk in monoBehaviour.GetComponents< SelderexARExpStringKeyData >())
        {
            // Among duplicate keys, the first component returned by GetComponents wins.
            if(sk.selderexARExpStringKey == selderexARExpStringKey)
            {
                stringKeyData = sk;
                break;
            }
        }

        if(stringKeyData == null)
        {
            // The type is stamped before the key is stored, so the new component is routable as
            // soon as it is returned.
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexARExpStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.selderexARExpStringKey = selderexARExpStringKey;
        }
        return stringKeyData;
    }
}
