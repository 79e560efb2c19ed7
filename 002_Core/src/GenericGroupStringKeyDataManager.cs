/*
 * Resolves a GenericStringKeyData to text by looking up the enum name of its genericStringKey
 * through XMLLangLoader.main, which gives an empty string for unknown names or when no XML is
 * loaded. Whatever language the data asks for, the text comes from the loaded XML.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GenericGroupStringKeyDataManager : GroupStringKeyData
{

    public List<GenericStringKeyTextArea> genericStringKeyTextArea = new List<GenericStringKeyTextArea>();
    void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Generic;
    }

    public override string GetString(StringKeyData stringKeyData)
    {
        GenericStringKeyData genericStringKeyData = stringKeyData as GenericStringKeyData;
        Language languageRequested = genericStringKeyData.language;
        if (languageRequested == Language.None)
        {
            languageRequested = LanguagesManager.main.ActualLanguage;
        }
        return GetStringUni(genericStringKeyData.genericStringKey);
    }

    string GetStringUni(GenericStringKey stringText)
    {
        return XMLLangLoader.main.GetString(stringText.ToString());
    }


}
