/*
 * Serializable entry tying one brand and its platform builds to a list of paths, with a hidden
 * editor label.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct BrandPlatformsListPaths
{
    [HideInInspector]
    public string editorName;
    public BrandBuild brand;
    public List<PlatformBuild> platform;
    public List<string> paths;


}
