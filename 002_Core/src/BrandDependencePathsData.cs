/*
 * Serializable pairing of one brand build with a list of path strings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct BrandDependencePathsData
{
    public BrandBuild brand;
    public List<string> path;
}
