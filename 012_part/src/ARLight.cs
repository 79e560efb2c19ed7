/*
 * Keeps a Unity Light in ArLightManager's static list once an AR session is running, and can
 * rescale the light from each estimated intensity event. Awake subscribes to the intensity and
 * AR-start events. Start covers a session that is already running when this object starts.
 * OnDestroy takes the light off the list and unsubscribes.
 */
using LorlaRo.Common;
using UnityEngine;

public class ArLight : MonoBehaviour
{
    [SerializeField]
    public float arLightCorrection = -1;

    [SerializeField] 
    private Light light;
    public Light Light { get => light; set => light = value; }

    protected void OnValidate()
    {
        if( light == null)
        {
            light = GetComponent<Light>();
        }
    }
    protected void Awake()
    {
        ArLightManager.LastIntensityChanged += OnLastIntensityChanged;
        ArManager.ArStart += OnArStart;
        if (light == null)
        {
            light = GetComponent<Light>();
        }
    }
    private void OnDestroy()
    {
        ArLightManager.RemoveArLight(this);
        ArLightManager.LastIntensityChanged -= OnLastIntensityChanged;
        ArManager.ArStart -= OnArStart;
    }
    void Start()
    {
        if (ArManager.main != null)
        {
            if (ArManager.main.IsArStarted)
            {
               SetArLight();
            }
        }
    }
    protected void OnArStart()
    {
        SetArLight();
    }
    protected void SetArLight()
    {
        ArLightManager.AddArLight(this);
    }
    protected void OnLastIntensityChanged(float value)
    {
        // -1 means no correction. Otherwise the factor scales the estimated intensity on every
        // event.
        if (arLightCorrection != -1)
        {
            // Example: an estimate of 0.5 with a correction of 2 sets the intensity to 1.
            light.intensity = value * arLightCorrection;
        }
    }
}
