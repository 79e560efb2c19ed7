/*
 * Serves collectible texts in a requested language from two sources: the loaded XML first, then
 * the per-language text areas kept on this component. A language of None on the data means the
 * current language of LanguagesManager. The XML holds only the loaded language, so requests for
 * any other language are always answered from the text areas. Ticking updateNames in the inspector
 * renames each entry after its key and each per-language entry after its language, then clears the
 * toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectiblesGroupStringKeyDataManager : GroupStringKeyData
{
    public List<CollectiblesStringKeyTextArea> collectiblesStringKeyTextArea = new List<CollectiblesStringKeyTextArea>();

    public bool updateNames;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Collectibles;
        if (updateNames)
        {
            int i = 0;
            // Each entry is changed as a local copy and written back at its index, so the edit
            // sticks whether the entry types are classes or structs.
            foreach (var temp in new List<CollectiblesStringKeyTextArea>(collectiblesStringKeyTextArea))
            {
                var item = temp;
                item.name = item.key.ToString();
                var stringTextAreaPerLanguages = new List<StringTextAreaPerLanguage>(item.stringsTextAreasPerLanguage);
                int j = 0;
                foreach (var temp2 in stringTextAreaPerLanguages)
                {
                    var stringTextAreaPerLanguage = temp2;
                    stringTextAreaPerLanguage.name = stringTextAreaPerLanguage.language.ToString();
                    item.stringsTextAreasPerLanguage[j] = stringTextAreaPerLanguage;
                    j++;
                }
                collectiblesStringKeyTextArea[i] = item;
                i++;
            }
            updateNames = false;
        }
    }
    public override string GetString(StringKeyData stringKeyData)
    {
        CollectiblesStringKeyData collectiblesStringKeyData = stringKeyData as CollectiblesStringKeyData;
        Language languageRequested = collectiblesStringKeyData.language;
        if (languageRequested == Language.None)
        {
            languageRequested = LanguagesManager.main.ActualLanguage;
        }

        string str = GetStringUni(collectiblesStringKeyData.collectiblesStringKey, languageRequested);
        // An empty result, from another language or from a name missing in the XML, falls through
        // to the text areas.
        if(string.IsNullOrEmpty(str))
            str = GetFromTextArea(collectiblesStringKeyData.collectiblesStringKey, languageRequested);

        return str;
    }

    protected string GetStringUni(CollectiblesStringKey stringText, Language language)
    {
        // The XML always holds only the loaded language, so any other language gives nothing here.
        if (language != LanguagesManager.main.ActualLanguage)
            return "";
        return XMLLangLoader.main.GetString(stringText.ToString());
    }

    protected string GetFromTextArea(CollectiblesStringKey collectiblesStringKey, Language language)
    {

        // The first entry with the key and its first text for the language win; no match gives an
        // empty string.
        foreach (var item in collectiblesStringKeyTextArea)
        {
            if (item.key == collectiblesStringKey)
            {
                foreach (var item2 in item.stringsTextAreasPerLanguage)
                {
                    if (item2.language == language)
                    {
                        return item2.text;
                    }
                }
            }
        }

        return "";
    }

}
