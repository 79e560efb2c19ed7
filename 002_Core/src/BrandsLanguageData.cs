/*
 * Serializable entry grouping a list of language data under one brand build.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct BrandsLanguageData
{
    public BrandBuild brand;
    public List<LanguageData> languageData;

}
