/*
 * Base for an AR backend component that tracks every instance in the scene and keeps one as main,
 * which other code reaches through static members. Awake adds the instance to arManagersInScene
 * and, depending on setThisAsMainOnAwake and activateOnAwake, activates it, marks it main without
 * starting it, or deactivates it; OnDestroy removes it. SwitchArSystem picks the instance of a
 * requested ArSystem and deactivates the current main if it belongs to another system. Subclasses
 * supply backend work through abstract members and report changes through the protected On
 * methods, which forward to the static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controla el sistema Ar en la Scene, si pueden haber varios en escena con diferentes
/// tipos de sistemas ArSystem
/// </summary>
public abstract class ArManager : MonoBehaviour
{
    /// <summary>
    /// These four events start with an empty handler; ArCameraChanged and ArStart have none, so the
    /// code that raises them checks for null first.
    /// </summary>
    public static event System.Action<ARUpdatePoseType> ArCameraPoseUpdated = (ARUpdatePoseType q) => { };
    public static event System.Action<ARTrackingStatus> TrackingStatusChanged = (ARTrackingStatus q) => { };
    public static event System.Action<ARSessionStatus> ARSessionStatusJustChanged = (ARSessionStatus q) => { };
    public static event System.Action<ARSessionStatus> ARSessionStatusChanged = (ARSessionStatus q) => { };
    public static event ArCameraChangeDelegate ArCameraChanged;

    [SerializeField] protected bool isMain = false;
    public static ArManager main;
    /// <summary>
    /// Static, so it outlives any one instance; each instance adds itself in Awake and removes
    /// itself in OnDestroy.
    /// </summary>
    public static List<ArManager> arManagersInScene = new List<ArManager>();

    [Header("ArSystem")]
    [SerializeField] protected ArSystem arSystem = ArSystem.None;
    [Header("ArCamera")]
    [SerializeField] protected Camera _arCamera = null;
    [SerializeField] protected GameObject arCameraPrefab = null;
    [SerializeField] protected LorlaRo.Common.CameraCullingMaskManager arCameraCullingMaskManager = null;
    [SerializeField] protected ARSkyBoxCamera arSkyBoxCamera = null;
    [SerializeField] protected bool isActive;
    [Header("ArRaycaster")]
    [SerializeField] protected ArRaycaster _arRaycaster = null;

    [Header("Anchors")]
    public bool dontDestroyOnLoadTrackable = false;
    public bool setThisAsMainOnAwake = true;
    public bool activateOnAwake = true;


    protected Coroutine reInitArSessionCoroutine = null;

    #region Events


    public delegate void ArCameraChangeDelegate(Camera arCamera);


    public static event System.Action ArStart;
    #endregion


    /// <summary>
    /// Editor-time only: fills in a missing camera and system through the subclass hooks, and
    /// mirrors whether this is main into the serialized isMain field.
    /// </summary>
    protected virtual void OnValidate()
    {
        if (ArCamera == null)
        {
            FindArCameraInEditor();
        }
        if (ArSystem == ArSystem.None)
        {
            SetDefaultArSystemInEditor();
        }
        isMain = (main == this);
    }

    protected abstract void FindArCameraInEditor();
    protected abstract void SetDefaultArSystemInEditor();

    #region MonoBehaviour

    protected virtual void Awake()
    {
        arManagersInScene.Add(this);
        // When setThisAsMainOnAwake is false, the instance is deactivated whatever activateOnAwake
        // says.
        if (setThisAsMainOnAwake && activateOnAwake)
        {
            ActivateThisArSystem();
        }
        else if (setThisAsMainOnAwake && !activateOnAwake)
        {
            SetThisAsMain();
        }
        else
        {
            DeactivateThisArSystem();
        }
        RegisterArCallback();
    }

    protected abstract void RegisterArCallback();


    protected virtual void OnDestroy()
    {
        arManagersInScene.Remove(this);
        UnregisterArCallback();
    }
    protected abstract void UnregisterArCallback();

    protected virtual void OnArStarted()
    {
        // ArStart has no default handler, so it is null until something subscribes.
        if (ArStart != null)
        {
            ArStart();
        }
    }

    protected virtual void OnTrackingStatusChanged(ARTrackingStatus arTrackingStatus)
    {
        TrackingStatusChanged(arTrackingStatus);
    }

    protected virtual void OnARSessionStatusChanged(ARSessionStatus arSessionStatus)
    {
        // Listeners of ARSessionStatusJustChanged always run before those of
        // ARSessionStatusChanged.
        ARSessionStatusJustChanged(arSessionStatus);
        ARSessionStatusChanged(arSessionStatus);
    }


    protected virtual void OnArCameraChange()
    {
        // Clearing both helpers when there is no camera keeps them from pointing at components of
        // a removed camera. The skybox lookup includes inactive children, since
        // EnableSkyBoxBackground switches that object off.
        if (ArCamera == null)
        {
            arCameraCullingMaskManager = null;
            arSkyBoxCamera = null;
        }
        else
        {
            arCameraCullingMaskManager = _arCamera.GetComponent<LorlaRo.Common.CameraCullingMaskManager>();
            arSkyBoxCamera = ArCamera.GetComponentInChildren<ARSkyBoxCamera>(true);
        }
    }

    #endregion

    #region static

    /// <summary>
    /// For each instance, the current main is deactivated if it belongs to another system. An
    /// instance of the requested system that is not main is activated, or only made main when
    /// activate is false; if several qualify, the last one in the list wins. If the scene has no
    /// instance of that system, main becomes null. For example, with main on system A and B
    /// requested, A is deactivated and B's instance is activated.
    /// </summary>
    public static void SwitchArSystem(ArSystem arSystem, bool activate = true)
    {
        ArManager arManagerToActivate = null;
        bool isActiveSystemInCurrentScene = false;
        foreach (ArManager arManager in arManagersInScene)
        {
            if (arManager.ArSystem == arSystem)
            {
                if (main != arManager)
                {
                    arManagerToActivate = arManager;
                }
                isActiveSystemInCurrentScene = true;
            }
            else
            {
                if (main == arManager)
                {
                    arManager.DeactivateThisArSystem();
                }
            }
        }
        if (arManagerToActivate != null)
        {
            if (activate)
            {
                arManagerToActivate.ActivateThisArSystem();
            }
            else
            {
                arManagerToActivate.SetThisAsMain();
            }
        }
        if (!isActiveSystemInCurrentScene)
        {
            main = null;
        }
    }

    /// <summary>
    /// Returns the first instance of that system in list order, or null when there is none.
    /// </summary>
    public static ArManager GetARSystemManager(ArSystem arSystem)
    {
        foreach (ArManager arManager in arManagersInScene)
        {
            if (arManager.ArSystem == arSystem)
            {
                return arManager;
            }
        }
        return null;
    }


    #endregion

    #region ReInitArCamera()


    public abstract void ActivateOnlyOneDataSet(string dataSetName);
    public abstract void ActivateAllDataSet();
    public abstract void DeactivateAllDataSet();

    public abstract void ResizeDataSetMarkers(string dataSetName, Vector2 size);
    public abstract void ResizeAllDataSetsMarkers(string[] dataSetsName, Vector2 size);

    /// <summary>
    /// Configura el tipo de plano que busca el AR
    /// </summary>
    public abstract void SetPlaneTypeConfiguration(ConfigurationPlaneType configurationPlaneType);

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the coroutine waits one frame before
    /// instantiating arCameraPrefab under this object. Both assignments go through the ArCamera
    /// setter, so listeners see null first and then the new camera.
    /// </summary>
    protected IEnumerator ReInitCameraCoroutine()
    {
        Destroy(ArCamera.gameObject);
        ArCamera = null;
        yield return null;
        ArCamera = Instantiate(arCameraPrefab, transform).GetComponent<Camera>();
    }

    #endregion

    protected void InvokeArCameraPoseUpdatedEvent(ARUpdatePoseType arUpdatePoseType)
    {
        ArCameraPoseUpdated(arUpdatePoseType);
    }

    #region References

    /// <summary>
    /// El ArSystem usado
    /// </summary>
    public ArSystem ArSystem {
        get {
            return arSystem;
        }
    }
    public Camera ArCamera {
        get {
            return _arCamera;
        }
        // Every set, null included, refreshes the helper references before ArCameraChanged is
        // raised, so listeners find them current.
        protected set {
            _arCamera = value;
            OnArCameraChange();
            if (ArCameraChanged != null)
            {
                ArCameraChanged(_arCamera);
            }
        }
    }
    public LorlaRo.Common.CameraCullingMaskManager ArCameraCullingMaskManager
    {
        get
        {
            return arCameraCullingMaskManager;
        }
    }
    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }
    /// <summary>
    /// Valida el estado del Ar en general
    /// </summary>
    public bool IsArStarted
    {
        get
        {
            return IsStarted();
        }
    }
    /// <summary>
    /// Valida el estado del Ar en general
    /// </summary>
    protected abstract bool IsStarted();
    protected abstract ARTrackingStatus GetArTrackingStatus();
    protected abstract ARSessionStatus GetArSessionStatus();
    public ARSessionStatus ArSessionStatus
    {
        get
        {
            return GetArSessionStatus();
        }
    }
    public ARTrackingStatus ArTrackingStatus
    {
        get
        {
            return GetArTrackingStatus();
        }
    }
    public ArRaycaster ArRaycaster
    {
        get
        {
            return _arRaycaster;
        }
        protected set
        {
            _arRaycaster = value;
        }
    }
    #endregion

    #region Camera Special Effects

    /// <summary>
    /// The base version does nothing, and the base IsBackgroundEnabled always reports true.
    /// </summary>
    public virtual void EnableCameraBackground(bool enable)
    {
    }
    public virtual bool IsBackgroundEnabled {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Turning the skybox on makes the AR camera clear depth only; turning it off restores the
    /// camera's default clear flags. Both the skybox camera and the culling mask manager found in
    /// OnArCameraChange must be present.
    /// </summary>
    public virtual void EnableSkyBoxBackground(bool enable)
    {
        if (enable)
        {
            arSkyBoxCamera.gameObject.SetActive(true);
            ArCameraCullingMaskManager.SetOnlyDepthClearFlag();
        }
        else
        {
            arSkyBoxCamera.gameObject.SetActive(false);
            ArCameraCullingMaskManager.ResetCurrentDefaultClearFlag();
            ArCameraCullingMaskManager.ResetClearFlag();
        }
    }
    public virtual bool IsSkyBoxEnabled
    {
        get
        {
            return arSkyBoxCamera.gameObject.activeSelf;
        }
    }
    #endregion


    /// <summary>
    /// The base answer is always true and arrives synchronously; asker is not used here.
    /// </summary>
    public virtual void AskIfIsASupportedDevice(MonoBehaviour asker, System.Action<bool> callback)
    {
        callback(true);
    }

    /// <summary>
    /// Intenta activar este sistema AR entre todos los que existan en la escena
    /// </summary>
    public abstract void ActivateThisArSystem(bool reset = false);
    /// <summary>
    /// Intenta desactivar este sistema AR entre todos los que existan en la escena
    /// </summary>
    public abstract void DeactivateThisArSystem(bool reset = false);
    /// <summary>
    /// Simplemente lo define como principal a este ARSystem pero no lo activa
    /// </summary>
    public abstract void SetThisAsMain();


    /// <summary>
    /// Forza a iniciar el ar, pero si ya estaba iniciado, resetearlo
    /// </summary>
    public abstract void ReInitArSession();

    //ESTO ES PARA PODER USAR LA CAMARA AR COMO PARTE DEL JUEGO, NO ES NECESARIO PARA LO OTRO, SINO PARA TENER MULTIPLES CAMARAS
    public virtual void CopyFovFromCamera(Camera cameraToCopy)
    {
        // Copies the field of view, clip planes, aspect and projection from another camera, so the
        // AR camera can render as part of the game view.
        ArCamera.fieldOfView = cameraToCopy.fieldOfView;
        ArCamera.nearClipPlane = cameraToCopy.nearClipPlane;
        ArCamera.farClipPlane = cameraToCopy.farClipPlane;
        ArCamera.aspect = cameraToCopy.aspect;
        // Assigning the matrix makes Unity use it as a custom projection, so later changes to the
        // field of view or clip planes have no effect until the projection is reset.
        ArCamera.projectionMatrix = cameraToCopy.projectionMatrix;
    }
}
