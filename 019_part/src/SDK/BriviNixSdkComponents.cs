using UnityEngine;

namespace BriviNix
{
    /// <summary>
    /// Root component of an environment made with the SDK or the builder: points at the
    /// environment's general and light settings components.
    /// </summary>
    public class SelderexAsset : MonoBehaviour
    {
        public SelderexGeneralSettings selderexGeneralSettings;
        public SelderexLightSettings selderexLightModifierData;

        /// <summary>
        /// Picks up the settings components already on this object.
        /// </summary>
        public void Init()
        {
            if (selderexGeneralSettings == null)
                selderexGeneralSettings = GetComponent<SelderexGeneralSettings>();
            if (selderexLightModifierData == null)
                selderexLightModifierData = GetComponent<SelderexLightSettings>();
        }
    }

    /// <summary>
    /// Occlusion flags of an environment for AR and remote use, and the walk-mode button.
    /// </summary>
    public class SelderexGeneralSettings : MonoBehaviour
    {
        [Header("AR")]
        public bool environmentOcclusionAR;
        public bool automaticStartEnvironmentOcclusionAR;
        public bool humanOcclusionAR;
        public bool automaticStartHumanOcclusionAR;
        public bool meshOcclusionAR;
        public bool automaticStartMeshOcclusionAR;

        [Header("Remote")]
        public bool environmentOcclusionRemote;
        public bool automaticStartEnvironmentOcclusionRemote;
        public bool humanOcclusionRemote;
        public bool automaticStartHumanOcclusionRemote;
        public bool meshOcclusionRemote;
        public bool automaticStartMeshOcclusionRemote;

        public bool walkModeButton;
    }

    /// <summary>
    /// Light preferences of an environment: the app's default light, the AR light system and the
    /// shadow settings.
    /// </summary>
    public class SelderexLightSettings : MonoBehaviour
    {
        public LightPreferenceSetting enableSelderexDefaultLight;
        public LightPreferenceSetting enableARLightSystem;
        public LightPreferenceSetting customShadowSettings;

        public bool setDistance;
        public float shadowDistance;
        public bool setProjection;
        public ShadowProjection shadowProjection;
        public bool setResolution;
        public ShadowResolution shadowResolution;
    }

    /// <summary>
    /// Marks an object of an SDK environment as a token item; replaced at run time by
    /// EnvironmentNFTItem_SDK.
    /// </summary>
    public class NftExperienceItem : MonoBehaviour
    {
        public string NftId;
        public string NftName;
        public string NftAddress;
        public bool IsControllable;
    }
}
