/*
 * Routes a key component to the first listed provider with the same group type and returns its
 * text with trailing spaces removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizedStringsManager : MonoBehaviour
{
    public static LocalizedStringsManager main;

    [Header("GroupStringKeyData")]
    public List<GroupStringKeyData> groupStringKeyData = new List<GroupStringKeyData>();

    void Awake()
    {
        // A later instance leaves main as it is and is not destroyed.
        if(main == null)
        {
            main = this;
        }
    }

    void OnDestroy()
    {
        if(main == this)
        {
            main = null;
        }
    }

    public string GetString(StringKeyData stringKeyData)
    {
        if(stringKeyData == null)
        {
            Debug.LogError("StringKeyData NULL");
            return null;
        }
        foreach(GroupStringKeyData sk in groupStringKeyData)
        {
            if(sk.GroupStringKeyDataType == stringKeyData.GroupStringKeyDataType)
            {
               return sk.GetString(stringKeyData).TrimEnd(' ');
            }
        }
        // Null is returned when no provider matches.
        return null;
    }
}
