/*
 * Turns a ClothesStringKeyData into text by looking up the enum name of its clothesStringKey
 * through XMLLangLoader.main; any other StringKeyData type makes `as` yield null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClothesGroupStringKeyDataManager : GroupStringKeyData
{
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Clothes;
    }

    public override string GetString(StringKeyData stringKeyData)
    {
        ClothesStringKeyData clothesStringKeyData = stringKeyData as ClothesStringKeyData;
        return XMLLangLoader.main.GetString(clothesStringKeyData.clothesStringKey.ToString());
    }
}
