/*
 * Brand-dependent component whose work lives in overrides. UpdateBrandConfiguration and
 * UpdateAssetsInstatieted are virtual hooks, and ForceUpdate runs the brand hook with the
 * inspector-chosen forceBrandBuild.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;

public class SimpleBrandInstanziatorDependence : MonoBehaviour, IBrandDependence {
    public List<BrandDependencePathsData> brandsData = new List<BrandDependencePathsData>();
    public List<GameObject> allBrandedGameobjects = new List<GameObject>();

    public bool reupdateChildrenBrand = true;
    public bool reupdateChildrenPlatform = true;

    //Brand
    public virtual void UpdateBrandConfiguration(BrandBuild brandedBuild) {
    }

    /// <summary>
    /// Force update in editor mode without script
    /// </summary>
    public BrandBuild forceBrandBuild;
    /// <summary>
    /// Dispatches virtually, so a subclass override of UpdateBrandConfiguration runs.
    /// </summary>
    public void ForceUpdate() {
        UpdateBrandConfiguration(forceBrandBuild);
    }

    public virtual void UpdateAssetsInstatieted() {}

}
