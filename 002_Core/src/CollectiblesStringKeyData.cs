/*
 * Component holding one CollectiblesStringKey, which sets the inherited group type to Collectibles
 * in OnValidate, in Awake and in the static helpers. GetOne returns the first such component on
 * the object, adding one if there is none, and its keyed overload overwrites that component's key.
 * GetOneNew reuses only a component already holding the key and otherwise adds one, so several
 * keys can share a GameObject.
 */
using UnityEngine;

public class CollectiblesStringKeyData : StringKeyData
{
    [SerializeField]
    public CollectiblesStringKey collectiblesStringKey;


    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Collectibles;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Collectibles;
    }
    public static CollectiblesStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        CollectiblesStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<CollectiblesStringKeyData>();
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<CollectiblesStringKeyData>();
        }
        // Applied to found and new components alike, so the group is set even where Awake has not
        // run, as on an inactive GameObject.
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static CollectiblesStringKeyData GetOne(MonoBehaviour monoBehaviour, CollectiblesStringKey collectiblesStringKey)
    {
        CollectiblesStringKeyData stringKeyData = GetOne(monoBehaviour);
        stringKeyData.UpdateGroupStringKeyDataType();
        stringKeyData.collectiblesStringKey = collectiblesStringKey;

        return stringKeyData;
    }
    public static CollectiblesStringKeyData GetOneNew(MonoBehaviour monoBehaviour, CollectiblesStringKey collectiblesStringKey)
    {
        CollectiblesStringKeyData stringKeyData = null;
        CollectiblesStringKeyData[] collectiblesStringKeyDatas = monoBehaviour.GetComponents<CollectiblesStringKeyData>();
        // Keys compare by enum value, and the first match wins.
        foreach (CollectiblesStringKeyData collectiblesStringKeyData in collectiblesStringKeyDatas)
        {
            if (collectiblesStringKeyData.collectiblesStringKey == collectiblesStringKey)
            {
                stringKeyData = collectiblesStringKeyData;
                break;
            }
        }
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<CollectiblesStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.collectiblesStringKey = collectiblesStringKey;
        }
        return stringKeyData;
    }
    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Collectibles;
    }
}
