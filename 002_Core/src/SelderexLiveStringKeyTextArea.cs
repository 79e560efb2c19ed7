/*
 * Serializable struct pairing a SelderexLiveStringKey with per-language text areas; name is hidden
 * in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct SelderexLiveStringKeyTextArea
{
    [HideInInspector]
    public string name;
    public SelderexLiveStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
