/*
 * Component holding only a SimpleBrandInstanziatorDependence reference, set in the inspector.
 */
using LorlaRo.Common;
using UnityEngine;

public class BrandToBrandPlatformEditorTool : MonoBehaviour {
    public SimpleBrandInstanziatorDependence simpleBrandInstanziatorDependence;
}
