/*
 * Turns a broadcast StringKeyData into text: the argument must be a BroadcastStringKeyData, since
 * `as` gives null for other types, and the enum name of its key is looked up through
 * XMLLangLoader.main.
 */
using UnityEngine;
using UnityEngine.UI;

public class BroadcastGroupStringKeyDataManager : GroupStringKeyData
{
    void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Broadcast;
    }
    public override string GetString(StringKeyData stringKeyData)
    {
        BroadcastStringKeyData broadcastStringKeyData = stringKeyData as BroadcastStringKeyData;
        return GetStringUni(broadcastStringKeyData.BroadcastStringKey);
    }

    protected string GetStringUni(BroadcastStringKey stringText)
    {
        return XMLLangLoader.main.GetString(stringText.ToString());
    }
}
