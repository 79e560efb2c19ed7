/*
 * Base for components that react to ArLightManager's estimated intensity: a subclass implements
 * the handler, which stays subscribed from Awake until OnDestroy.
 */
using LorlaRo.Common;
using UnityEngine;

public abstract class ArLightEstimationListener : MonoBehaviour
{
    protected abstract void OnLastIntensityChanged(float intensity);
    protected void Awake()
    {
        ArLightManager.LastIntensityChanged += OnLastIntensityChanged;
    }
    protected void OnDestroy()
    {
        ArLightManager.LastIntensityChanged -= OnLastIntensityChanged;
    }
}
