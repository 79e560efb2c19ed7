using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A struct that contain an Tooltip and its strings per language.
/// </summary>
[System.Serializable]
public struct TooltipStringKeyTextArea
{
    [HideInInspector] public string name;

    /// <summary>
    /// The key links this entry to its text; duplicate keys make lookups ambiguous.
    /// </summary>
    public TooltipStringKey key;

    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
