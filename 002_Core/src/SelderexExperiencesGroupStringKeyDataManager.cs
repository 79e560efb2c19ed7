using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area manager for SelderexExperiences keys. The text comes from the loader by key name; the language
/// passed along is not used there.
/// </summary>
public class SelderexExperiencesGroupStringKeyDataManager : GroupStringKeyData
{
    public List<SelderexExperiencesStringKeyTextArea> SelderexExperiencesStringKeyTextArea = new List<SelderexExperiencesStringKeyTextArea>();
    public bool updateNames = false;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexExperiences;
    }

    /// <summary>
    /// A key of another type throws on the cast result.
    /// </summary>
    public override string GetString(StringKeyData stringKeyData)
	{
        SelderexExperiencesStringKeyData selderexExperiencesStringKeyData = stringKeyData as SelderexExperiencesStringKeyData;
		Language lang = selderexExperiencesStringKeyData.language;
		if( lang == Language.None )
		{
			lang = LanguagesManager.main.ActualLanguage;
		}
		return GetStringUni( selderexExperiencesStringKeyData.SelderexExperiencesStringKey, lang);
	}

    protected string GetStringUni(SelderexExperiencesStringKey stringText, Language language)
	{
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
}
