/*
 * Light manager for fake AR, which has no light estimate. It makes itself ArLightManager.main
 * whenever it is enabled. In Start, if setAmbientLight is set, it applies a fixed white light of
 * intensity 1, tinted by manualColorCorrection and scaled by the multipliers. The light is set
 * either as flat ambient or as a sky, equator and ground gradient.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class FakeArLightManager : ArLightManager
{
    private void Awake()
    {
    }

    private void OnEnable()
    {
        ArLightManager.main = this;
    }

    protected override void Start()
    {
        base.Start();

        if (setAmbientLight)
        {
            var deltaIntensity = 1f;

            var lastStepColor = Color.white;

            var mainMultiplier = deltaIntensity * ambientMultiplier;
            var currentColor = lastStepColor * manualColorCorrection;

            if (!useAmbientGradient)
            {
                // Ambient Light:
                if (RenderSettings.ambientMode != AmbientMode.Flat)
                    RenderSettings.ambientMode = AmbientMode.Flat;

                RenderSettings.ambientLight = currentColor * mainMultiplier;
            }
            else if (useAmbientGradient)
            {
                // Ambient Light:
                if (RenderSettings.ambientMode != AmbientMode.Trilight)
                    RenderSettings.ambientMode = AmbientMode.Trilight;

                RenderSettings.ambientSkyColor = currentColor * (deltaIntensity * ambientSkyMultiplier);
                RenderSettings.ambientEquatorColor = currentColor * mainMultiplier;
                RenderSettings.ambientGroundColor = currentColor * (deltaIntensity * ambientGroundMultiplier);
            }

            // Reflections use the same main multiplier; for example, an ambientMultiplier of 0.8
            // sets reflectionIntensity to 0.8.
            RenderSettings.ambientIntensity = 0;
            // Reflections:
            RenderSettings.reflectionIntensity = mainMultiplier;
        }
    }
}
