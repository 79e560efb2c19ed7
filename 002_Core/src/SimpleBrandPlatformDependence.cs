/*
 * Listens for both brand and platform changes. Either callback ignores its argument and calls
 * UpdatePrefabs, so the same refresh runs for both kinds of change. UpdateAssetsInstatieted is a
 * virtual hook for subclasses.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;

public class SimpleBrandPlatformDependence : MonoBehaviour, IBrandDependence,IPlatformDependence {
    [Header("References")]
    public List<GameObject> allBrandedGameobjects = new List<GameObject>();

    [Header("BrandedPluginList")]
    public List<BrandPlatformsListPaths> brandedPlatforms;

    [Header("Editor")]
    public bool reupdateChildrenBrand = true;
    public bool reupdateChildrenPlatform = true;

    public void UpdateBrandConfiguration(BrandBuild brandedBuild) {
        UpdatePrefabs();
    }
    public void UpdatePlatformConfiguration(PlatformBuild platformBuild) {
        UpdatePrefabs();
    }

    public void UpdatePrefabs() {
    }


    public virtual void UpdateAssetsInstatieted() {}
}
