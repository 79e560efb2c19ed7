/*
 * Resolves a MainAppStringKeyData to text by looking up the enum name of its mainAppStringKey
 * through XMLLangLoader.main, which gives an empty string for unknown names or when no XML is
 * loaded. Whatever language the data asks for, the text comes from the loaded XML.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainAppGroupStringKeyDataManager : GroupStringKeyData
{

    public List<MainAppStringKeyTextArea> mainAppStringKeyTextArea = new List<MainAppStringKeyTextArea>();
    void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MainApp;
    }

    public override string GetString(StringKeyData stringKeyData)
    {
        MainAppStringKeyData MainAppStringKeyData = stringKeyData as MainAppStringKeyData;
        Language languageRequested = MainAppStringKeyData.language;
        if (languageRequested == Language.None)
        {
            languageRequested = LanguagesManager.main.ActualLanguage;
        }
        return GetStringUni(MainAppStringKeyData.mainAppStringKey);
    }

    string GetStringUni(MainAppStringKey stringText)
    {
        return XMLLangLoader.main.GetString(stringText.ToString());
    }
}
