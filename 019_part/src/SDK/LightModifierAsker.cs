using System.Linq;
using BriviNix;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorlaRo.LightManager
{
    /// <summary>
    /// Keeps the light settings read from an environment's SDK or builder data, applies them while it
    /// exists and puts back what they replaced when it is destroyed.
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

        private Light[] defaultLights = new Light[0];
        private bool[] defaultLightsBefore = new bool[0];
        private bool useArLightBefore;
        private bool arLightEnabledBefore;
        private float shadowDistanceBefore;
        private ShadowProjection shadowProjectionBefore;
        private ShadowResolution shadowResolutionBefore;

        /// <summary>
        /// Keeps what the settings will replace, so an asker destroyed before its Start puts back the same.
        /// </summary>
        private void Awake()
        {
            AdditiveSceneSwitcher switcher = AdditiveSceneSwitcher.main;
            if (switcher != null && switcher.actualLightingScenesName == switcher.defaultLightScene)
            {
                defaultLights = SceneManager.GetSceneByName(switcher.defaultLightScene).GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<Light>(true)).ToArray();
                defaultLightsBefore = defaultLights.Select(light => light.enabled).ToArray();
            }
            useArLightBefore = ArLightManager.UseArLight;
            arLightEnabledBefore = ArLightManager.main != null && ArLightManager.main.enabled;
            shadowDistanceBefore = QualitySettings.shadowDistance;
            shadowProjectionBefore = QualitySettings.shadowProjection;
            shadowResolutionBefore = QualitySettings.shadowResolution;
        }

        /// <summary>
        /// The handler parses the settings right after AddComponent, so they are applied here, not in Awake.
        /// </summary>
        private void Start()
        {
            bool on = arLightSystem == LightPreferenceSetting.On;
            Apply(defaultLight == LightPreferenceSetting.On, on, on, shadowDistance, shadowProjection, shadowResolution);
        }

        private void OnDestroy()
        {
            Apply(true, useArLightBefore, arLightEnabledBefore, shadowDistanceBefore, shadowProjectionBefore, shadowResolutionBefore);
        }

        /// <summary>
        /// Sets what the stored settings name; Ignore, and shadow values not asked for, leave the engine as it is.
        /// The default light is the lights of the switcher's default lighting scene, if it was the one loaded
        /// at Awake: off, or as they were then; the scene stays loaded.
        /// </summary>
        private void Apply(bool defaultLightOn, bool useArLight, bool arLightEnabled, float distance, ShadowProjection projection, ShadowResolution resolution)
        {
            if (defaultLight != LightPreferenceSetting.Ignore)
            {
                for (int i = 0; i < defaultLights.Length; i++)
                    if (defaultLights[i] != null) defaultLights[i].enabled = defaultLightOn && defaultLightsBefore[i];
            }
            if (arLightSystem != LightPreferenceSetting.Ignore)
            {
                // Set before the manager is enabled, so its OnEnable keeps it enabled.
                ArLightManager.UseArLight = useArLight;
                if (ArLightManager.main != null)
                    ArLightManager.main.enabled = arLightEnabled;
            }
            if (customShadowSettings == LightPreferenceSetting.On)
            {
                if (setDistance) QualitySettings.shadowDistance = distance;
                if (setProjection) QualitySettings.shadowProjection = projection;
                if (setResolution) QualitySettings.shadowResolution = resolution;
            }
        }

        /// <summary>
        /// Settings of the older SDK: every value as it stands.
        /// </summary>
        public void ParseFromLegacySDK(SelderexLightSettings settings)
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
