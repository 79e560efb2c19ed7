/*
 * Provides ParlAI texts by passing the key's enum name to the XML loader. The language resolved
 * from the key or from LanguagesManager does not change the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParlAIGroupStringKeyDataManager : GroupStringKeyData
{
    public List<ParlAIStringKeyTextArea> ParlAIStringKeyTextArea = new List<ParlAIStringKeyTextArea>();
    public bool updateNames = false;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.ParlAI;
    }

    public override string GetString(StringKeyData stringKeyData)
	{
        ParlAIStringKeyData ParlAIStringKeyData = stringKeyData as ParlAIStringKeyData;
		Language lang = ParlAIStringKeyData.language;
		// With Language.None on the key, the LanguagesManager.main instance must already exist.
		if( lang == Language.None )
		{
			lang = LanguagesManager.main.ActualLanguage;
		}
		return GetStringUni( ParlAIStringKeyData.ParlAIStringKey, lang);
	}
    protected string GetStringUni(ParlAIStringKey stringText, Language language)
	{
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
   
}
