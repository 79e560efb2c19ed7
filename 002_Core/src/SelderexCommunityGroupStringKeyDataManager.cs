/*
 * Resolves a SelderexCommunityStringKeyData to text by looking up the enum name of its key through
 * XMLLangLoader.main, which returns an empty string and logs a warning for names the loaded XML
 * lacks. A language of None on the data is replaced by the current one from LanguagesManager, yet
 * the text always comes from the loaded XML.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelderexCommunityGroupStringKeyDataManager : GroupStringKeyData
{
    public List<SelderexCommunityStringKeyTextArea> selderexCommunityStringKeyTextArea = new List<SelderexCommunityStringKeyTextArea>();
    void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexCommunity;
    }

    public override string GetString(StringKeyData stringKeyData)
    {
        // The argument must be of this type, since `as` gives null for any other StringKeyData.
        SelderexCommunityStringKeyData selderexCommunityStringKeyData = stringKeyData as SelderexCommunityStringKeyData;
        Language languageRequested = selderexCommunityStringKeyData.language;
        if (languageRequested == Language.None)
        {
            languageRequested = LanguagesManager.main.ActualLanguage;
        }
        return GetStringUni(selderexCommunityStringKeyData.selderexCommunityStringKey);
    }

    string GetStringUni(SelderexCommunityStringKey stringText)
    {
        return XMLLangLoader.main.GetString(stringText.ToString());
    }

    string GetEnglishString(SelderexCommunityStringKey stringText)
    {
        return null;
    }
    string GetChineseString(SelderexCommunityStringKey stringText)
    {
        return GetEnglishString(stringText);
    }
}
