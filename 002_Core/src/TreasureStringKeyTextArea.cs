using System.Collections.Generic;

/// <summary>
/// A struct that contain an TreasureStringKey and its strings per language.
/// </summary>
[System.Serializable]
public struct TreasureStringKeyTextArea
{
    /// <summary>
    /// One entry per key, each holding its text in several languages.
    /// </summary>
    public TreasureStringKey key;

    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
