/*
 * Serializable struct pairing a SelderexARExpStringKey with its per-language text-area strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct SelderexARExpStringKeyTextArea
{
    public SelderexARExpStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
