/*
 * Component holding one MainAppStringKey, which sets the inherited group type to MainApp in
 * OnValidate, in Awake and in the static helpers. GetOne returns the first such component on the
 * object, adding one if there is none, and its keyed overload overwrites that component's key.
 * GetOneNew reuses only a component already holding the requested key and otherwise adds one, so
 * several keys can share a GameObject.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class MainAppStringKeyData : StringKeyData
{
    [BetterEnum]
    [SerializeField]
    public MainAppStringKey mainAppStringKey;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MainApp;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MainApp;
    }
    public static MainAppStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        MainAppStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<MainAppStringKeyData>();
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<MainAppStringKeyData>();
        }
        // Applied to found and new components alike, so the group is set even where Awake has not
        // run, as on an inactive GameObject.
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static MainAppStringKeyData GetOne(MonoBehaviour monoBehaviour, MainAppStringKey MainAppStringKey)
    {
        MainAppStringKeyData stringKeyData = GetOne(monoBehaviour);
        stringKeyData.mainAppStringKey = MainAppStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static MainAppStringKeyData GetOneNew(MonoBehaviour monoBehaviour, MainAppStringKey MainAppStringKey)
    {
        MainAppStringKeyData stringKeyData = null;
        MainAppStringKeyData[] MainAppStringKeyDatas = monoBehaviour.GetComponents<MainAppStringKeyData>();
        foreach (MainAppStringKeyData MainAppStringKeyData in MainAppStringKeyDatas)
        {
            // Keys compare by enum value, and the first match wins; with keys A and B present,
            // asking for C adds a third component.
            if (MainAppStringKeyData.mainAppStringKey == MainAppStringKey)
            {
                stringKeyData = MainAppStringKeyData;
                break;
            }
        }
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<MainAppStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.mainAppStringKey = MainAppStringKey;
        }
        return stringKeyData;
    }
    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MainApp;
    }
}
