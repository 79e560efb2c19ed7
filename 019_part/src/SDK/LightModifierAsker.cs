using BriviNix;
using UnityEngine;

namespace LorlaRo.LightManager
{
    /// <summary>
    /// Keeps the light settings read from an environment's SDK or builder data.
    /// </summary>
    public class LightModifierAsker : MonoBehaviour
    {
        public LightPreferenceSetting defaultLight;
        public LightPreferenceSetting arLightSystem;
        public LightPreferenceSetting customShadowSettings;

        public bool setDistance;
        public float shadowDistance;
        public bool setProjection;
        public ShadowProjection shadowProjection;
        public bool setResolution;
        public ShadowResolution shadowResolution;

        /// <summary>
        /// Settings of the older SDK: every value as it stands.
        /// </summary>
        public void ParseFromSDKOld2(SelderexLightSettings settings)
        {
            ParseFromSDK(settings);
        }

        /// <summary>
        /// Settings of SDK versions before 0.3.0: every value as it stands.
        /// </summary>
        public void ParseFromSDK(SelderexLightSettings settings)
        {
            defaultLight = settings.enableSelderexDefaultLight;
            arLightSystem = settings.enableARLightSystem;
            ReadShadows(settings);
        }

        /// <summary>
        /// From SDK 0.3.0 the default light follows the given preference when one is given.
        /// </summary>
        public void ParseFromSDK_0_3_0(SelderexLightSettings settings, LightPreferenceSetting preferenceSettingType = LightPreferenceSetting.Ignore)
        {
            defaultLight = preferenceSettingType == LightPreferenceSetting.Ignore ? settings.enableSelderexDefaultLight : preferenceSettingType;
            arLightSystem = settings.enableARLightSystem;
            ReadShadows(settings);
        }

        private void ReadShadows(SelderexLightSettings settings)
        {
            customShadowSettings = settings.customShadowSettings;
            setDistance = settings.setDistance;
            shadowDistance = settings.shadowDistance;
            setProjection = settings.setProjection;
            shadowProjection = settings.shadowProjection;
            setResolution = settings.setResolution;
            shadowResolution = settings.shadowResolution;
        }
    }
}
