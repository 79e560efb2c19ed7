/*
 * Serializable struct pairing a Map2EarnStringKey with its per-language text-area strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct Map2EarnStringKeyTextArea
{
    /// <summary>
    /// Still serialized, but hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public string name;
    public Map2EarnStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
