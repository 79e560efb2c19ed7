/*
 * Component holding one SelderexCommunityStringKey, which sets the inherited group type to
 * SelderexCommunity in OnValidate, in Awake and in the static helpers. GetOne returns the first
 * such component on the object, adding one if there is none. GetOneNew reuses only a component
 * already holding the requested key and otherwise adds one, so several keys can share a
 * GameObject.
 */
using UnityEngine;

public class SelderexCommunityStringKeyData : StringKeyData
{
    [SerializeField]
    public SelderexCommunityStringKey selderexCommunityStringKey;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexCommunity;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexCommunity;
    }
    public static SelderexCommunityStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        SelderexCommunityStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<SelderexCommunityStringKeyData>();
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexCommunityStringKeyData>();
        }
        // Applied to found and new components alike, so the group is set even where Awake has not
        // run, as on an inactive GameObject.
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static SelderexCommunityStringKeyData GetOne(MonoBehaviour monoBehaviour, SelderexCommunityStringKey selderexCommunityStringKey)
    {
        SelderexCommunityStringKeyData stringKeyData = GetOne(monoBehaviour);
        // Overwrites the key of the component GetOne returned, even one that already held another
        // key.
        stringKeyData.selderexCommunityStringKey = selderexCommunityStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static SelderexCommunityStringKeyData GetOneNew(MonoBehaviour monoBehaviour, SelderexCommunityStringKey selderexCommunityStringKey)
    {
        SelderexCommunityStringKeyData stringKeyData = null;
        SelderexCommunityStringKeyData[] selderexCommunityStringKeyDatas = monoBehaviour.GetComponents<SelderexCommunityStringKeyData>();
        foreach (SelderexCommunityStringKeyData selderexCommunityStringKeyData in selderexCommunityStringKeyDatas)
        {
            // Keys compare by enum value, and the first match wins; with keys A and B present,
            // asking for C adds a third component.
            if (selderexCommunityStringKeyData.selderexCommunityStringKey == selderexCommunityStringKey)
            {
                stringKeyData = selderexCommunityStringKeyData;
                break;
            }
        }
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexCommunityStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.selderexCommunityStringKey = selderexCommunityStringKey;
        }
        return stringKeyData;
    }
    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexCommunity;
    }
}
