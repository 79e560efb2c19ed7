/*
 * Light manager for gyro-only AR that does no estimation. With setAmbientLight on, it writes fixed
 * ambient values into RenderSettings, using a set intensity of 1 and white tinted by
 * manualColorCorrection. OnEnable makes it the main manager and disables it if AR light is off.
 * After the first start, OnEnable runs Start again so the settings are reapplied.
 */
using UnityEngine;

public class OnlyGyroArLightManager : ArLightManager
{

    public static OnlyGyroArLightManager mainGyroArLight;
    #region UNTY_METHODS	

    private void Awake()
    {
        mainGyroArLight = this;
    }
    private void OnEnable()
    {
        main = this;
        if (!UseArLight)
        {
            enabled = false;
            return;
        }
        if (started)
        {
            Start();
        }
    }
    protected override void Start()
    {
        base.Start();
    
        if (setAmbientLight)
        {
            float ambientIntensity = 1;
            Color ambientColorCorrection = Color.white;

            // Example with the defaults: flat ambient is manualColorCorrection times 0.7, while
            // the gradient gives sky 0.8, equator 0.7 and ground 0.2 times that colour.
            float finalMultiplier = ambientIntensity * ambientMultiplier;
            Color finalColorCorrection = ambientColorCorrection * manualColorCorrection;
            if (!useAmbientGradient)
            {
                if (RenderSettings.ambientMode != UnityEngine.Rendering.AmbientMode.Flat)
                {
                    RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                }
                RenderSettings.ambientLight = finalColorCorrection * (finalMultiplier);
            }
            else if (useAmbientGradient)
            {
                if (RenderSettings.ambientMode != UnityEngine.Rendering.AmbientMode.Trilight)
                {
                    RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
                }
                RenderSettings.ambientSkyColor = finalColorCorrection * ambientIntensity * ambientSkyMultiplier;
                RenderSettings.ambientEquatorColor = finalColorCorrection * finalMultiplier;
                RenderSettings.ambientGroundColor = finalColorCorrection * ambientIntensity * ambientGroundMultiplier;


            }
            RenderSettings.ambientIntensity = 0;
            RenderSettings.reflectionIntensity = finalMultiplier;
        }
        started = true;
    }
    #endregion

}
