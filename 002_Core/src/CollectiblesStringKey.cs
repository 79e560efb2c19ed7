/*
 * Keys for collectibles texts, numbered 0 to 13 without gaps, plus a serializable row that binds
 * one key to its per-language text areas.
 */
using System.Collections.Generic;
using UnityEngine;

public enum CollectiblesStringKey
{
    CollectibleModuleName = 0,
    CollectibleModuleDescription = 1,
    CollectibleLabel = 2,
    Istructions_WelcomeToSELDEREXCollectibles =3,
    Istructions_Collectibles = 4,
    Istructions_CollClick = 5,
    Istructions_CollUseTheSELDEREXLandMap = 6,
    NoCollectibleText = 7,
    CollectibleDiscoverLoading = 8,
    CollectibleDiscoverError = 9,
    CollectibleDiscoverSuccess = 10,
    Istructions_CallDigitalLayerDividedIntoHexagons = 11,
    Istructions_2 = 12,
    CollectiblesPrivacyPolicy_Title = 13
}

[System.Serializable]
public struct CollectiblesStringKeyTextArea
{
    /// <summary>
    /// Hidden from the Inspector, so the key and the per-language list are the only fields edited
    /// there.
    /// </summary>
    [HideInInspector]
    public string name;
    public CollectiblesStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
