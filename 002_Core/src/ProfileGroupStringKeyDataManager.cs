/*
 * Provides Profile texts from the XML loader by key name. The language worked out from the key or
 * from LanguagesManager is not passed on.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileGroupStringKeyDataManager : GroupStringKeyData
{
    public List<ProfileStringKeyTextArea> profileStringKeyTextArea = new List<ProfileStringKeyTextArea>();
    private void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Profile;
    }

    public override string GetString(StringKeyData stringKeyData)
	{
        // The key must be a ProfileStringKeyData; any other type makes the cast null.
        ProfileStringKeyData profileStringKeyData = stringKeyData as ProfileStringKeyData;
		Language lang = profileStringKeyData.language;
		if( lang == Language.None )
		{
			lang = LanguagesManager.main.ActualLanguage;
		}
		return GetStringUni( profileStringKeyData.profileStringKey);
	}

    private string GetStringUni(ProfileStringKey stringText)
	{
		return XMLLangLoader.main.GetString( stringText.ToString() );
	}
}
