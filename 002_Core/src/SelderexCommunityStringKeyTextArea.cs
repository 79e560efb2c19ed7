/*
 * Serializable struct pairing a SelderexCommunityStringKey with its per-language text-area
 * strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct SelderexCommunityStringKeyTextArea
{
    public SelderexCommunityStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
