/*
 * Holds an NFT key on a GameObject for LocalizedStringsManager to route to the NFT provider. Each
 * static helper sets the group type, so even a freshly added component reports NFT before its
 * Awake has run. GetOne returns the first NFTStringKeyData on the object or adds one, and its
 * overload also stores the key. GetOneNew returns the component already holding that key and adds
 * a separate one only when none matches.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class NFTStringKeyData : StringKeyData
{
    [SerializeField, BetterEnum]
    private NFTStringKey nFTStringKey;
	public NFTStringKey NFTStringKey { get{return nFTStringKey; } set{ nFTStringKey = value; } }
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.NFT;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.NFT;
    }
    
    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.NFT;
    }

    public static NFTStringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        NFTStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<NFTStringKeyData>();

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<NFTStringKeyData>();
        }
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static NFTStringKeyData GetOne( MonoBehaviour monoBehaviour, NFTStringKey nftStringKey)
    {
        NFTStringKeyData stringKeyData = GetOne( monoBehaviour );
        stringKeyData.NFTStringKey = nftStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static NFTStringKeyData GetOneNew( MonoBehaviour monoBehaviour, NFTStringKey nftStringKey)
    {
        NFTStringKeyData stringKeyData = null;
        // If several components share a key, the first one in GetComponents order is returned.
        foreach(NFTStringKeyData sk in monoBehaviour.GetComponents< NFTStringKeyData >())
        {
            if(sk.NFTStringKey == nftStringKey)
            {
                stringKeyData = sk;
                break;
            }
        }

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<NFTStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.NFTStringKey = nftStringKey;
        }
        return stringKeyData;
    }
}
