using UnityEngine;

namespace Over
{
    /// <summary>
    /// Root component of environments made with the older SDK.
    /// </summary>
    public class SelderexAsset : MonoBehaviour
    {
        public SelderexGeneralSettings selderexGeneralSettings;
        public BriviNix.SelderexLightSettings selderexLightModifierData;
    }

    /// <summary>
    /// Occlusion flags of an older SDK environment for AR and remote use.
    /// </summary>
    public class SelderexGeneralSettings : MonoBehaviour
    {
        public bool environmentOcclusionAR;
        public bool automaticStartEnvironmentOcclusionAR;
        public bool humanOcclusionAR;
        public bool automaticStartHumanOcclusionAR;
        public bool meshOcclusionAR;
        public bool automaticStartMeshOcclusionAR;

        public bool environmentOcclusionRemote;
        public bool automaticStartEnvironmentOcclusionRemote;
        public bool humanOcclusionRemote;
        public bool automaticStartHumanOcclusionRemote;
        public bool meshOcclusionRemote;
        public bool automaticStartMeshOcclusionRemote;
    }
}
