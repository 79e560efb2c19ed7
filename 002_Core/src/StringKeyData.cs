/*
 * Base key component: an optional language override, where None means the current language, plus
 * the group type used for routing.
 */
using UnityEngine;

public abstract class StringKeyData : MonoBehaviour
{
    [SerializeField]
    public Language language = Language.None;
    [ReadOnlyAttribute, SerializeField]
    protected GroupStringKeyDataType _groupStringKeyDataType;
    public GroupStringKeyDataType GroupStringKeyDataType{ get{return _groupStringKeyDataType;}}
    public static StringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        StringKeyData stringKeyData = null;
        if(stringKeyData == null)
        {
            // Returns the first StringKeyData subclass on the object, or null. Nothing is added.
            stringKeyData = monoBehaviour.GetComponent<StringKeyData>();
        }
        return stringKeyData;
    }
}
