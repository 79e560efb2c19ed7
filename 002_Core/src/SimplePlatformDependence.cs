/*
 * Shows or hides its GameObject for the platform passed to UpdatePlatformConfiguration, using
 * either an allow list or a deny list.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;

public class SimplePlatformDependence : MonoBehaviour, IPlatformDependence {
    public List<PlatformBuild> platforms = new List<PlatformBuild>();
    public List<PlatformBuild> notPlatforms = new List<PlatformBuild>();

    public bool activateDeactivate = true;
    public bool useNot = false;
    /// <summary>
    /// Acts only while the object exists (Unity's null check is true for destroyed objects), is not
    /// reported as a prefab outside a scene, and activateDeactivate is set. Example: with useNot
    /// false and platforms [Android], it activates for Android and deactivates for anything else.
    /// An empty platforms list always deactivates, while useNot true with an empty notPlatforms
    /// always activates.
    /// </summary>
    public virtual void UpdatePlatformConfiguration(PlatformBuild platformBuild) {
        if (gameObject != null && !GameObjects.IsAPrefabNotInScene(gameObject) && activateDeactivate) {
            if (!useNot) {
                if (platforms.Contains(platformBuild)) {
                    gameObject.SetActive(true);
                } else {
                    gameObject.SetActive(false);
                }
            } else {
                if (notPlatforms.Contains(platformBuild)) {
                    gameObject.SetActive(false);
                } else {
                    gameObject.SetActive(true);
                }
            }
        }
    }
}
