/*
 * Provides MapToEarn texts. GetString resolves the language, asks the XML loader first, and falls
 * back to inspector text areas keyed by Map2EarnStringKey and language. OnValidate pins the group
 * type. When updateNames is ticked, it also renames every area and every per-language entry for
 * the inspector, then clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map2EarnGroupStringKeyDataManager : GroupStringKeyData
{
    public List<Map2EarnStringKeyTextArea> mapToEarnStringKeyTextArea = new List<Map2EarnStringKeyTextArea>();
    public bool updateNames = false;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.MapToEarn;
        if(updateNames)
        {
			int areaIndex = 0;
			// The loop runs over a copy because assigning through the list indexer inside a
			// foreach over the same list would make enumeration throw.
			foreach( Map2EarnStringKeyTextArea area in new List<Map2EarnStringKeyTextArea>( mapToEarnStringKeyTextArea ) )
			{
				Map2EarnStringKeyTextArea renamedArea = area;
				// Areas are named after their key and entries after their language, so Language.Fr
				// gives "Fr".
				renamedArea.name = area.key.ToString();
				
				List<StringTextAreaPerLanguage> languageTexts = new List<StringTextAreaPerLanguage>( renamedArea.stringsTextAreasPerLanguage );
				int languageIndex = 0;
				foreach( StringTextAreaPerLanguage languageText in languageTexts )
				{
					StringTextAreaPerLanguage renamedLanguageText = languageText;
					renamedLanguageText.name = renamedLanguageText.language.ToString();
					renamedArea.stringsTextAreasPerLanguage[languageIndex] = renamedLanguageText;
					
					languageIndex++;
				}
				mapToEarnStringKeyTextArea[areaIndex] = renamedArea;
				areaIndex++;
			}
            updateNames = false;
        }
    }

    public override string GetString(StringKeyData stringKeyData)
	{
        Map2EarnStringKeyData mapToEarnStringKeyData = stringKeyData as Map2EarnStringKeyData;
		Language lang = mapToEarnStringKeyData.language;
		// Language.None on the key means the current LanguagesManager language is used.
		if( lang == Language.None )
		{
			lang = LanguagesManager.main.ActualLanguage;
		}
		string text = GetStringUni( mapToEarnStringKeyData.mapToEarnStringKey, lang);
		// An empty result, which always happens when a non-current language was asked for, falls
		// through to the inspector text areas.
		if( string.IsNullOrEmpty( text ) )
		{
			text = GetFromTextArea( mapToEarnStringKeyData.mapToEarnStringKey, lang );
		}
		return text;
	}

    /// <summary>
    /// The XML always holds only the loaded language, so any other language gives nothing here.
    /// </summary>
    protected string GetStringUni(Map2EarnStringKey stringText, Language language)
	{
		if( language != LanguagesManager.main.ActualLanguage )
			return "";
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
	   
	protected string GetFromTextArea(Map2EarnStringKey mapToEarnStringKey, Language language)
    {
        foreach (Map2EarnStringKeyTextArea gst in mapToEarnStringKeyTextArea)
        {
            if( gst.key == mapToEarnStringKey )
            {
				foreach (StringTextAreaPerLanguage st in gst.stringsTextAreasPerLanguage)
				{
					if (st.language == language)
					{
						return st.text;
					}
				}
			}
        }
        // The first area with the key wins. An empty string means no area has the key, or that
        // area has no text for the language.
        return "";
    }
}
