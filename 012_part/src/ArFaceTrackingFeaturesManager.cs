/*
 * Base for a component that manages face tracking, either alone or alongside world tracking, and
 * leaves the actual switching to subclasses through its abstract members. Its two status
 * properties and the FaceTrackingAllowed flag notify on every set. The status setters first call
 * the subclass hook and then raise the static event, while the flag raises its event directly.
 * Subclasses call InvokeCapabilitiesFirstTimeChecked to raise that event.
 */
using UnityEngine;
public abstract class ArFaceTrackingFeaturesManager : MonoBehaviour
{
    public static ArFaceTrackingFeaturesManager main;
    /// <summary>
    /// Every static event here starts with an empty handler, so raising it never needs a null
    /// check.
    /// </summary>
    public static event System.Action<ArFaceTrackingFeatureStatus> ArFaceTrackingFeatureStatusChanged = (q) => { };
    public static event System.Action<ArFaceTrackingFeaturesManagerStatus> ArFaceTrackingFeaturesManagerStatusChanged = (q) => { };

    public static event System.Action<bool> OnFaceTrackingAllowedValueChanged = (q) => { };

    public static event System.Action CapabilitiesFirstTimeChecked = () => { };

    [Header("ArFaceTrackingFeaturesManager")]
    [SerializeField] protected ArFaceTrackingFeatureStatus _arFaceTrackingFreatureStatus = default;
    [Header("ArFaceTrackingFeaturesManager")]
    [SerializeField] protected ArFaceTrackingFeaturesManagerStatus _arFaceTrackingFreaturesManagerStatus = default;
    public bool autoUseTracking;
    [Header("Force")]
    public bool forceInEditor;
    [Header("Features")]
    [SerializeField] private bool faceTrackingAllowed = true;
    public bool blockFaceTracking = true;

    /// <summary>
    /// Se puede usar world tracking a la vez?
    /// </summary>
    public abstract bool FaceTrackingWithWorldCameraSupported { get; }
    /// <summary>
    /// Si es v치lido el Face tracking
    /// </summary>
    public abstract bool FaceTrackingSupported { get; }
    /// <summary>
    /// Esto est치 usando face tracking o world tracking?
    /// </summary>
    public abstract bool IsUsingFaceTracking { get; }

    protected abstract void OnArFaceTrackingFeatureStatusChange();
    protected abstract void OnArFaceTrackingFeaturesManagerStatusChange();
    public abstract void ActivateOnlyFaceTracking(bool withCamera, bool resetArIfIsNotActive, bool disableArIfCantDoIt);
    public abstract void ActivateFaceTrackingWithWorldCamera(bool resetArIfIsNotActive, bool disableArIfCantDoIt, bool withCamera = true);
    public abstract void DeactivateFaceTrackingWithWorldCamera(bool setOnlyWorld, bool deactivateAr, bool resetIfDeactivate);
    public abstract void DeactivateOnlyFaceTracking(bool setOnlyWorld, bool deactivateAr, bool resetIfDeactivate);
    public abstract void SetOnlyWorldTrackingButDontResetLastFace();

    public ArFaceTrackingFeatureStatus ArFaceTrackingFeatureStatus
    {
        get { return _arFaceTrackingFreatureStatus; }
        // Notifies even when the value is unchanged; the subclass hook runs before outside
        // listeners hear of the change.
        set
        {
            _arFaceTrackingFreatureStatus = value;
            OnArFaceTrackingFeatureStatusChange();
            ArFaceTrackingFeatureStatusChanged(_arFaceTrackingFreatureStatus);
        }
    }
    public ArFaceTrackingFeaturesManagerStatus ArFaceTrackingFeaturesManagerStatus
    {
        get { return _arFaceTrackingFreaturesManagerStatus; }
        set
        {
            _arFaceTrackingFreaturesManagerStatus = value;
            OnArFaceTrackingFeaturesManagerStatusChange();
            ArFaceTrackingFeaturesManagerStatusChanged(_arFaceTrackingFreaturesManagerStatus);
        }
    }
    /// <summary>
    /// Se puede usar Ar en todas sus funcionalidades y el Face tracking?
    /// </summary>
    public bool FaceTrackingAllowed
    {
        get { return faceTrackingAllowed; }
        // Fires the event on every assignment, same-value ones included; the serialized default is
        // true.
        set
        {
            faceTrackingAllowed = value;
            OnFaceTrackingAllowedValueChanged(value);
        }
    }

    /// <summary>
    /// An event can only be raised inside its declaring class, so subclasses raise this one through
    /// this method.
    /// </summary>
    protected void InvokeCapabilitiesFirstTimeChecked()
    {
        CapabilitiesFirstTimeChecked();
    }
}
