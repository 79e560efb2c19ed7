/*
 * Provides SelderexLive texts through the XML loader, keyed by the enum name. OnValidate pins the
 * group type. When updateNames is ticked, it relabels each inspector area with its key name and
 * each per-language entry with its language name, then resets the flag so this runs once per tick.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area manager for SelderexLive keys. GetString uses only the loader; GetFromTextArea is not called
/// from GetString.
/// </summary>
public class SelderexLiveGroupStringKeyDataManager : GroupStringKeyData
{
    public List<SelderexLiveStringKeyTextArea> selderexLiveStringKeyTextArea = new List<SelderexLiveStringKeyTextArea>();
    public bool updateNames = false;
    private void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexLive;
        if(updateNames)
        {
			int areaIndex = 0;
			// The loop runs over a copy because assigning through the list indexer while
			// enumerating that list would throw.
			foreach( SelderexLiveStringKeyTextArea area in new List<SelderexLiveStringKeyTextArea>( selderexLiveStringKeyTextArea ) )
			{
				SelderexLiveStringKeyTextArea renamedArea = area;
				// An area keyed by a hypothetical value Foo is labelled "Foo", and an entry for
				// Language.It is labelled "It".
				renamedArea.name = area.key.ToString();
				
				List<StringTextAreaPerLanguage> languageTexts = new List<StringTextAreaPerLanguage>( renamedArea.stringsTextAreasPerLanguage );
				int languageIndex = 0;
				foreach( StringTextAreaPerLanguage languageText in languageTexts )
				{
					StringTextAreaPerLanguage renamedLanguageText = languageText;
					renamedLanguageText.name = renamedLanguageText.language.ToString();
					// Writing back by index keeps list positions unchanged, so entry order is
					// preserved.
					renamedArea.stringsTextAreasPerLanguage[languageIndex] = renamedLanguageText;
					
					languageIndex++;
				}
				selderexLiveStringKeyTextArea[areaIndex] = renamedArea;
				areaIndex++;
			}
            updateNames = false;
        }
    }

    public override string GetString(StringKeyData stringKeyData)
	{
        SelderexLiveStringKeyData selderexLiveStringKeyData = stringKeyData as SelderexLiveStringKeyData;
		Language lang = selderexLiveStringKeyData.language;
		// Language.None on the key resolves to the current LanguagesManager language.
		if( lang == Language.None )
		{
			lang = LanguagesManager.main.ActualLanguage;
		}
		return GetStringUni( selderexLiveStringKeyData.selderexLiveStringKey, lang);
	}

    private string GetStringUni(SelderexLiveStringKey stringText, Language language)
	{
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
   
	protected string GetFromTextArea(SelderexLiveStringKey selderexLiveStringKey, Language language)
    {
        // The first area whose key matches is searched. Later areas with the same key are never
        // reached.
        foreach (SelderexLiveStringKeyTextArea gst in selderexLiveStringKeyTextArea)
        {
            if( gst.key == selderexLiveStringKey )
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
        // An empty string means no area has the key, or the matching area has no text for the
        // language.
        return "";
    }
}
