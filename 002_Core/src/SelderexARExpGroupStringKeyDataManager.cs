using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area manager for SelderexARExp keys. The language is worked out but not passed on, so only the
/// loader's key lookup decides the text.
/// </summary>
public class SelderexARExpGroupStringKeyDataManager : GroupStringKeyData
{
    public List<SelderexARExpStringKeyTextArea> selderexARExpStringKeyTextArea = new List<SelderexARExpStringKeyTextArea>();

    private void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexARExp;
    }

    /// <summary>
    /// A key of another type throws on the cast result.
    /// </summary>
    public override string GetString(StringKeyData stringKeyData)
	{
        SelderexARExpStringKeyData selderexARExpStringKeyData = stringKeyData as SelderexARExpStringKeyData;
		Language lang = selderexARExpStringKeyData.language;
		if( lang == Language.None )
		{
			lang = LanguagesManager.main.ActualLanguage;
		}
		return GetStringUni( selderexARExpStringKeyData.selderexARExpStringKey);
	}

    private string GetStringUni(SelderexARExpStringKey stringText)
	{
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
	
	private string GetEnglishString( SelderexARExpStringKey stringText )
	{
		return null;
	}		
	
	
	private string GetChineseString( SelderexARExpStringKey stringText )
	{
		return GetEnglishString( stringText );
	}		
}
