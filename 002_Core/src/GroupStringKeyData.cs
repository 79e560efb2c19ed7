/*
 * Abstract base for text providers; LocalizedStringsManager picks one by matching its group type
 * against the key's.
 */
using Unity.Profiling;
using UnityEngine;

public abstract class GroupStringKeyData : MonoBehaviour
{
    [SerializeField]
    protected GroupStringKeyDataType _groupStringKeyDataType;
    public GroupStringKeyDataType GroupStringKeyDataType{ get{return _groupStringKeyDataType;}}

    public abstract string GetString(StringKeyData stringKeyData);
}
