/*
 * Resolves tooltip string keys to text, first from the loaded language XML and then from
 * per-language text areas in tooltipStringKeyTextArea. GetString uses the key data's language, or
 * the current language when it is None. GetStringUni returns empty for any language other than the
 * current one, and an empty result falls back to GetFromTextArea. In the editor, ticking
 * updateNames renames each entry and its per-language items after their key and language, then
 * clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TooltipGroupStringKeyDataManager : GroupStringKeyData
{   
    public List<TooltipStringKeyTextArea> tooltipStringKeyTextArea = new List<TooltipStringKeyTextArea>();

    public bool updateNames;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Tooltip;

        if (updateNames)
        {
            int first = 0;
            // The loops walk copies of the lists and write each renamed item back by index, which
            // keeps the renames even when the items are value types.
            foreach (TooltipStringKeyTextArea item in new List<TooltipStringKeyTextArea>(tooltipStringKeyTextArea))
            {
                TooltipStringKeyTextArea newItem = item;
                newItem.name = item.key.ToString();

                List<StringTextAreaPerLanguage> newItemList = new List<StringTextAreaPerLanguage>(newItem.stringsTextAreasPerLanguage);
                int second = 0;
                foreach (StringTextAreaPerLanguage item2 in newItemList)
                {
                    StringTextAreaPerLanguage newItem2 = item2;
                    newItem2.name = item2.language.ToString();


                    // second counts positions in the copy, which match the original list because
                    // neither is resized during the loop.
                    newItem.stringsTextAreasPerLanguage[second] = newItem2;

                    second++;
                }

                // first tracks the same index in tooltipStringKeyTextArea for the write-back.
                tooltipStringKeyTextArea[first] = newItem;

                first++;
            }


            updateNames = false;
        }
    }

    public override string GetString(StringKeyData stringKeyData)
    {
        // stringKeyData must be a TooltipStringKeyData; the cast yields null for any other type.
        TooltipStringKeyData sd = stringKeyData as TooltipStringKeyData;

        Language language = sd.language;
        if (language == Language.None)
        {
            language = LanguagesManager.main.ActualLanguage;
        }

        string textR = GetStringUni(sd.tooltipStringKey, language);
        // An empty XML result, whether from a non-current language or a missing key, falls back to
        // the inspector text areas.
        if (string.IsNullOrEmpty(textR))
        {
            textR = GetFromTextArea(sd.tooltipStringKey, language);
        }
        return textR;
    }

    protected string GetStringUni(TooltipStringKey stringText, Language language)
    {
        // The XML always holds only the loaded language, so any other language gives nothing here.
        if (language != LanguagesManager.main.ActualLanguage)
            return "";
        return XMLLangLoader.main.GetString(stringText.ToString());
    }

    protected string GetFromTextArea(TooltipStringKey tooltipStringKey, Language language)
    {
        foreach (TooltipStringKeyTextArea item in tooltipStringKeyTextArea)
        {
            // The first matching key and language win; later duplicates are never read, and no
            // match returns an empty string.
            if (item.key == tooltipStringKey)
            {
                foreach (StringTextAreaPerLanguage item2 in item.stringsTextAreasPerLanguage)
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
