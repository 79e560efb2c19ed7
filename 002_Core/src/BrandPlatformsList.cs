/*
 * Serializable entry mapping one brand to a list of platform builds, with an editor label hidden
 * from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct BrandPlatformsList
{
    [HideInInspector]
    public string editorName;
    public BrandBuild brand;
    public List<PlatformBuild> platform;




}
