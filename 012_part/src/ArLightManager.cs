/*
 * Shared base for AR light managers. It holds tuning values for intensity, colour temperature,
 * ambient colour and ambient gradient, plus a static list of ArLight components. Setting
 * LastIntensity or ManualColorCorrection raises a static event, so ArLight and
 * ArLightEstimationListener subclasses follow each change. Start saves the manual ambient
 * correction so that ResetManualAmbientCorrection can restore it later. The list and events are
 * static, so every manager instance shares them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ArLightManager : MonoBehaviour
{
    public static ArLightManager main;

    /// <summary>
    /// Both events start with an empty handler, so the setters below can raise them without a null
    /// check even when nothing listens.
    /// </summary>
    public static event Action<float> LastIntensityChanged = (q) => { };
    public static event Action<Color> ManualColorCorrectionChanged = (q) => { };

    private static bool useArLight = false;
    public static bool UseArLight { get => useArLight; set => useArLight = value; }
    #region @@ INTENSITY


    /// <summary>
    /// light multipler
    /// </summary>
    public float lightMultiplier = 0.84f;

  
    /// <summary>
    /// Normalized Intensity from 0(totaly dark) to 1 (full light)
    /// </summary>
    [Header("NormalizedIntensity")]
    protected float _lastIntensity = 0;
    public float LastIntensity
    {
        get { return _lastIntensity; }
        set
        {
            _lastIntensity = value;
            // Raised on every set, even when the value has not changed.
            LastIntensityChanged(_lastIntensity);
        }
    }

    #endregion


    #region @@ COLOR_TEMPERATURE

    [Header("ColorTemperature")]
    //Influence yours colors based on environment brightness. From 0 to 1.
    [SerializeField]
    protected float colorTemperatureLerp = 0.8f;
    public float ColorTemperatureLerp
    {
        get { return colorTemperatureLerp; }
        set { colorTemperatureLerp = value; }
    }

    #endregion


    #region @@ AMBIENT

    [Header("Ambient")]
    public bool setAmbientLight = false;

    #region COLOR
    [Header("ManualColorCorrection")]
    [SerializeField]
    protected Color manualColorCorrection = Color.white;
    protected Color startManualColorCorrection = Color.white;

    public Color ManualColorCorrection
    {
        get { return manualColorCorrection; }
        set
        {
            manualColorCorrection = value;
            ManualColorCorrectionChanged(manualColorCorrection);
        }
    }
    public Color manualAmbientColorCorrection = Color.white;
    protected Color startManualAmbientColorCorrection = Color.white;

    #endregion

    #region 
    public float ambientMultiplier = 0.7f;
    public float manualAmbientMultiplier = 1;
    protected float startManualAmbientMultiplier = 1;
    #endregion

    protected bool started = false;
    #endregion


    #region @@ AMBIENT_GRADIENT

    [Header("Ambient Gradient")]
    public bool useAmbientGradient =true;
    public float ambientSkyMultiplier = 0.8f;
    public float ambientGroundMultiplier = 0.2f;

    #endregion

    #region @@ ARLIGHTS

    [Header("ArLight")]
    [SerializeField]
    protected List<ArLight> _arLightsEditor = new List<ArLight>();
    /// <summary>
    /// Static, so ArLight can add itself whether or not a manager instance exists; the serialized
    /// _arLightsEditor list is not touched by this code.
    /// </summary>
    protected static List<ArLight> arLights = new List<ArLight>();
    #endregion

    #region UNITY_METHODS

    protected virtual void Start()
    {

        // Saved once at Start; later edits to these two fields are what
        // ResetManualAmbientCorrection undoes.
        startManualAmbientColorCorrection = manualAmbientColorCorrection;
        startManualAmbientMultiplier = manualAmbientMultiplier;

    }
    #endregion
    #region PUBLIC_METHODS

    public static void AddArLight(ArLight arLight)
    {
        // Duplicates are ignored, so ArLight can call this on each AR start without being listed
        // twice.
        if (!arLights.Contains(arLight))
        {
            arLights.Add(arLight);
        }

    }
    public static void RemoveArLight(ArLight arLight)
    {
        if (arLights.Contains(arLight))
        {
            arLights.Remove(arLight);
        }

    }
    public static bool Contains(ArLight arLight)
    {
       return arLights.Contains(arLight);
        

    }
    public virtual void ResetManualAmbientCorrection()
    {
        manualAmbientColorCorrection = startManualAmbientColorCorrection;
        manualAmbientMultiplier = startManualAmbientMultiplier;
    }
    #endregion
}
