/*
 * Maps the estimated intensity onto a reflection probe's intensity. For example, with min 0.2 and
 * max 1, an estimate of 0.5 gives 0.6; Mathf.Lerp clamps the estimate to 0..1 first.
 */
using UnityEngine;

public class ReflectionProbeArLightListener : ArLightEstimationListener
{

    [SerializeField]
    protected ReflectionProbe reflectionProbe;

    public float minIntensity = 0;
    public float maxIntensity = 1;


    #region MonoBehaviour 

    private void OnValidate()
    {

        if (reflectionProbe == null)
        {
            reflectionProbe = GetComponent<ReflectionProbe>();
        }
    }
    #endregion

    protected override void OnLastIntensityChanged(float intensity)
    {
        reflectionProbe.intensity = Mathf.Lerp(minIntensity, maxIntensity, intensity);
    }
}
