using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A struct that contain an ParlAIStringKey and its strings per language.
/// </summary>
[System.Serializable]
public struct ParlAIStringKeyTextArea
{
    /// <summary>
    /// Hidden from the Inspector; Unity uses a serialized first string field as the list element
    /// label.
    /// </summary>
    [HideInInspector] public string name;

    /// <summary>
    /// Explicit enum values are serialized, so renumbering keys breaks saved assets.
    /// </summary>
    public ParlAIStringKey key;

    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
