/*
 * Component reachable through IBrandDependence. UpdateBrandConfiguration is a virtual hook for
 * subclasses, and ForceUpdate calls it with the inspector-chosen forceBrandBuild.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;

public class SimpleBrandDependence : MonoBehaviour, IBrandDependence {
    public List<BrandBuild> brands = new List<BrandBuild>();
    public List<BrandBuild> notBrand = new List<BrandBuild>();
    
    public bool activateDeactivate = true;
    public bool useNot = false;

    //Runtime Only
    public bool destroyOnSceneLoad = false;
    /// <summary>
    /// At runtime Start destroys the whole GameObject when destroyOnSceneLoad is set; Unity
    /// completes the destroy after the current frame's update.
    /// </summary>
    private void Start() {
        OnAfterSceneLoadRuntimeMethod();
    }

    public void OnAfterSceneLoadRuntimeMethod() {
        if (destroyOnSceneLoad) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Force update in editor mode without script
    /// </summary>
    [Header("Editor")]
    public BrandBuild forceBrandBuild;
    public void ForceUpdate() {
        UpdateBrandConfiguration(forceBrandBuild);
    }


    /// <summary>
    /// Virtual, so ForceUpdate and external callers reach a subclass override.
    /// </summary>
    public virtual void UpdateBrandConfiguration(BrandBuild platformBuild) {

    }
}
