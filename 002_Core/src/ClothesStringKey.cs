/*
 * Keys for clothing texts, numbered in spaced groups, plus a serializable row pairing one key with
 * its per-language text areas.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ClothesStringKey
{
    Male,
    Female,

    /// <summary>
    /// Value 13 is skipped between Legs and Shoes.
    /// </summary>
    Suit = 10,
    Torso = 11,
    Legs = 12,
    Shoes = 14,
    Accessories = 15,

    ChooseConfig = 20,
    UpdateBodyNeeded = 21,
    UpdateFinish = 22,
    UpdateFinishWithError = 23,

    ClothNotApproved = 30,

    ChangeHeadWarning = 90,
    ChangeHeadWarningDesc = 91,

    NoResults = 100, 
    
    NoUnownedAssetSave = 300

}


[System.Serializable]
public struct ClothesStringKeyTextArea
{
    [HideInInspector]
    public string name;
    public ClothesStringKey key;
    public List<StringTextAreaPerLanguage> stringsTextAreasPerLanguage;
}
