using UnityEngine;

/// <summary>
/// Holds the layers that environment lights are forced onto.
/// </summary>
public class LightSettingManager : MonoBehaviour
{
    public static LightSettingManager main;

    [Header("Environment lights")]
    [SerializeField] private LayerMask forcedEnvLightLayers = ~0;

    public LayerMask ForcedEnvLightLayers
    {
        get { return forcedEnvLightLayers; }
    }

    protected void Awake()
    {
        main = this;
    }
}
