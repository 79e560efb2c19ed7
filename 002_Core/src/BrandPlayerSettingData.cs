/*
 * Serializable per-brand player settings: the platforms they apply to, plus a bundle id, a product
 * name and a company name.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public struct BrandPlayerSettingData
{
    public BrandBuild brand;
    public List<PlatformBuild> platforms;
    public string bundleId;
    public string productName;
    public string companyName;
}
