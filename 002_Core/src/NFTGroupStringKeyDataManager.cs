/*
 * Provides NFT texts by passing the key's enum name to the XML loader. The key's language field is
 * not read.
 */
using UnityEngine;

public class NFTGroupStringKeyDataManager : GroupStringKeyData
{

    private void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.NFT;
    }

    public override string GetString(StringKeyData stringKeyData)
	{
        NFTStringKeyData nftStringKeyData = stringKeyData as NFTStringKeyData;
		return GetStringUni(nftStringKeyData.NFTStringKey);
	}

    protected string GetStringUni(NFTStringKey stringText)
	{
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
	
}
