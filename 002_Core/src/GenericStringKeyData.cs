/*
 * Component holding one GenericStringKey, which sets the inherited group type to Generic in
 * OnValidate, in Awake and in the static helpers. GetOne returns the first such component on the
 * object, adding one if there is none, and its keyed overload overwrites that component's key.
 * GetOneNew reuses only a component already holding the requested key and otherwise adds one, so
 * several keys can share a GameObject.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class GenericStringKeyData : StringKeyData
{
    [BetterEnum]
    [SerializeField]
    public GenericStringKey genericStringKey;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Generic;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Generic;
    }
    public static GenericStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        GenericStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<GenericStringKeyData>();
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<GenericStringKeyData>();
        }
        // Applied to found and new components alike, so the group is set even where Awake has not
        // run, as on an inactive GameObject.
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static GenericStringKeyData GetOne(MonoBehaviour monoBehaviour, GenericStringKey genericStringKey)
    {
        GenericStringKeyData stringKeyData = GetOne(monoBehaviour);
        stringKeyData.genericStringKey = genericStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static GenericStringKeyData GetOneNew(MonoBehaviour monoBehaviour, GenericStringKey genericStringKey)
    {
        GenericStringKeyData stringKeyData = null;
        GenericStringKeyData[] genericStringKeyDatas = monoBehaviour.GetComponents<GenericStringKeyData>();
        foreach (GenericStringKeyData genericStringKeyData in genericStringKeyDatas)
        {
            // Keys compare by enum value, and the first match wins; with keys A and B present,
            // asking for C adds a third component.
            if (genericStringKeyData.genericStringKey == genericStringKey)
            {
                stringKeyData = genericStringKeyData;
                break;
            }
        }
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<GenericStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.genericStringKey = genericStringKey;
        }
        return stringKeyData;
    }
    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Generic;
    }
}
