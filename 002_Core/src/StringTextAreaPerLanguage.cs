using UnityEngine;

/// <summary>
/// A struct that contain an String ID, a Language and the text for that language and that string ID.
/// </summary>
[System.Serializable]
public struct StringTextAreaPerLanguage
{
    [HideInInspector] public string name;

    public Language language;

    /// <summary>
    /// TextArea(0, 20) lets the Inspector box grow up to 20 lines.
    /// </summary>
    [TextArea(0, 20)] public string text;
}
