/*
 * Resolves treasure string keys through the language XML by enum name, and registers itself once
 * with LocalizedStringsManager in Start.
 */
using System.Collections.Generic;
using UnityEngine;


public class TreasureGroupStringKeyDataManager : GroupStringKeyData
{
    public List<TreasureStringKeyTextArea> genericStringKeyTextArea = new List<TreasureStringKeyTextArea>();

    void Start()
    {
        // The Contains check stops the manager from being listed twice, for example when it is
        // already registered in the inspector.
        if(!LocalizedStringsManager.main.groupStringKeyData.Contains(this))
        {
            LocalizedStringsManager.main.groupStringKeyData.Add(this);
        }
    }

    void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Treasure;
    }

    public override string GetString(StringKeyData stringKeyData)
    {
        TreasureStringKeyData sd = stringKeyData as TreasureStringKeyData;

        Language language = sd.language;
        if (language == Language.None)
        {
            language = LanguagesManager.main.ActualLanguage;
        }

        // The lookup uses only the key's name, so the text comes from whichever language the XML
        // currently holds.
        return GetStringUni(sd.genericStringKey);
    }

    string GetStringUni(TreasureStringKey stringText)
    {
        return XMLLangLoader.main.GetString(stringText.ToString());
    }
}
