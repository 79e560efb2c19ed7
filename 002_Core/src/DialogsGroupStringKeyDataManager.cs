/*
 * Resolves a DialogsStringKeyData to text by looking up the enum name of its DialogsStringKey
 * through XMLLangLoader.main, which gives an empty string for unknown names. A language of None is
 * replaced by the current one from LanguagesManager, but the text always comes from the loaded
 * XML.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogsGroupStringKeyDataManager : GroupStringKeyData
{
    public List<DialogsStringKeyTextArea> DialogsStringKeyTextArea = new List<DialogsStringKeyTextArea>();

    public bool updateNames;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Dialogs;
    }
    public override string GetString(StringKeyData stringKeyData)
    {
        DialogsStringKeyData DialogsStringKeyData = stringKeyData as DialogsStringKeyData;
        Language languageRequested = DialogsStringKeyData.language;
        if (languageRequested == Language.None)
        {
            languageRequested = LanguagesManager.main.ActualLanguage;
        }
        return GetStringUni(DialogsStringKeyData.DialogsStringKey, languageRequested);
    }

    protected string GetStringUni(DialogsStringKey stringText, Language language)
    {
        return XMLLangLoader.main.GetString(stringText.ToString());
    }
}
