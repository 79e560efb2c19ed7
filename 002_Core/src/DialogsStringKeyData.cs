/*
 * Component holding one DialogsStringKey, which sets the inherited group type to Dialogs in
 * OnValidate, Awake and UpdateGroupStringKeyDataType. GetOne returns the first such component on
 * the object, adding one if absent, and its keyed overload overwrites that component's key.
 * GetOneNew reuses only a component whose key already matches and otherwise adds another, so
 * several dialog keys can share a GameObject.
 */
using UnityEngine;

public class DialogsStringKeyData : StringKeyData
{
    [SerializeField]
    public DialogsStringKey DialogsStringKey;


    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Dialogs;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Dialogs;
    }

    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Dialogs;
    }
    public static DialogsStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        DialogsStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<DialogsStringKeyData>();
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<DialogsStringKeyData>();
        }
        // Set on found and new components alike, so the group is right even where Awake has not
        // run, as on an inactive GameObject.
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }
    public static DialogsStringKeyData GetOne(MonoBehaviour monoBehaviour, DialogsStringKey DialogsStringKey)
    {
        DialogsStringKeyData stringKeyData = GetOne(monoBehaviour);
        stringKeyData.DialogsStringKey = DialogsStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();

        return stringKeyData;
    }
    public static DialogsStringKeyData GetOneNew(MonoBehaviour monoBehaviour, DialogsStringKey DialogsStringKey)
    {
        DialogsStringKeyData stringKeyData = null;
        DialogsStringKeyData[] DialogsStringKeyDatas = monoBehaviour.GetComponents<DialogsStringKeyData>();
        // Example: with keys A and B present, asking for B returns the second component, and
        // asking for C adds a third.
        foreach (DialogsStringKeyData DialogsStringKeyData in DialogsStringKeyDatas)
        {
            if (DialogsStringKeyData.DialogsStringKey == DialogsStringKey)
            {
                stringKeyData = DialogsStringKeyData;
                break;
            }
        }
        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<DialogsStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.DialogsStringKey = DialogsStringKey;
        }

        return stringKeyData;
    }
}
