/*
 * Serializable pairing of one brand build with a single path string.
 */
using UnityEngine;


[System.Serializable]
public struct BrandDependencePathData
{
    public BrandBuild brand;
    public string path;
}
