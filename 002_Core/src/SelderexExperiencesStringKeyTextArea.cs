/*
 * Serializable struct pairing a SelderexExperiencesStringKey with per-language text-area strings;
 * name stays serialized but hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct SelderexExperiencesStringKeyTextArea
{
    [HideInInspector]
    public string name;
    public SelderexExperiencesStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
