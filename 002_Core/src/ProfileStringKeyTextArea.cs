using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A struct that contain a ProfileStringKey and its strings per language.
/// </summary>
[System.Serializable]
public struct ProfileStringKeyTextArea
{
    /// <summary>
    /// No hidden name field here, so the Inspector labels elements generically.
    /// </summary>
    public ProfileStringKey key;

    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
