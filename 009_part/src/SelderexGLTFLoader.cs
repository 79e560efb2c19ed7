/*
 * Loads a glTF model from a URL under a given parent with GLTFast, relays the importer's progress
 * events, and hands the finished object to a callback. LoadUrl replaces any earlier temporary
 * object, creates a new one carrying a GltfAsset, and awaits its load. The deferral agent chosen
 * in Init sets how the import spreads its work across frames. On success, the model is
 * repositioned from its renderer bounds and passed to LoadCompleted. That method checks the stored
 * coroutine: if Stop has cleared it, or its status is Removed, the model is unloaded instead of
 * delivered, and either way the loader's own GameObject is destroyed.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using GLTFast;
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.Events;

public class SelderexGLTFLoaderAsker { }

public class SelderexGLTFLoader : MonoBehaviour
{
    [Header("Controllers")]
    [SerializeField] private bool responsive = true;
    public bool initOnStart = true;

    public const float variantDistance = 0;
    private GltfAsset m_GltfAsset;
    private IDeferAgent deferAgent;
    public GameObject m_GLTFastGameObject;
    public GameObject m_UnityGLTFLoaderGameObject;

    public UnityAction<string> urlChanged;
    public UnityAction loadingBegin;
    public UnityAction<bool> loadingEnd;
    public event Action<float> OnLoadingPercentage;
    public event Action<float> OnLoadBufferPercentage;
    public event Action<float> OnAnimationCurvePercentage;
    public Action<GameObject> OnLoadCompleted;

    LoadGLTFStatus loadGLTFStatus;
    public LoadGLTFStatus LoadGLTFStatus { get => loadGLTFStatus; set => loadGLTFStatus = value; }
    bool initDone;

    public NestableCoroutine coroutine;

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        m_GltfAsset.OnLoadingPercentage -= GltfAsset_OnLoadingPercentage;
        m_GltfAsset.OnLoadBufferPercentage -= GltfAsset_OnLoadBufferPercentage;
        m_GltfAsset.OnAnimationCurvePercentage -= GltfAsset_OnAnimationCurvePercentage;
    }

    /// <summary>
    /// Runs from Start or lazily from LoadUrl. When responsive, a per-frame time-budget agent is
    /// added as a component so loading is spread over frames; otherwise loading runs without
    /// interruption.
    /// </summary>
    public void Init()
    {
        initOnStart = false;
        if (responsive)
        {
            deferAgent = gameObject.AddComponent<GLTFast.TimeBudgetPerFrameDeferAgent>();
        }
        else
        {
            deferAgent = new UninterruptedDeferAgent();
        }
        initDone = true;
    }

    public async Task LoadUrl(string url, Transform parent, NestableCoroutine coroutine,
        bool setLayer = false, LayerMask layerMask = default,
        Action<GameObject> onLoadCompleted = null)
    {
        // Both a C# null and an object whose Equals reports null are rejected, so the later status
        // check in LoadCompleted has a coroutine to read.
        if (coroutine == null || coroutine.Equals(null))
        {
            Debug.LogError("NestableCoroutine cannot be NULL! Aborting.");
            return;
        }

        this.coroutine = coroutine;
        this.OnLoadCompleted = onLoadCompleted;

        if (!initDone) Init();
        // Any object from a previous load is destroyed first, so each loader keeps at most one
        // temporary model.
        if (m_UnityGLTFLoaderGameObject != null) Destroy(m_UnityGLTFLoaderGameObject);
        if (m_GLTFastGameObject != null) Destroy(m_GLTFastGameObject);

        await Task.Yield();

        urlChanged?.Invoke(url);
        loadingBegin?.Invoke();

        m_GLTFastGameObject = new GameObject();
        m_GLTFastGameObject.name = "Temp GLTF";
        m_GLTFastGameObject.transform.SetParent(parent);
        m_GLTFastGameObject.transform.localPosition = Vector3.zero;
        if (setLayer)
        {
            m_GLTFastGameObject.SetLayerRecursively(layerMask);
        }

        m_GltfAsset = m_GLTFastGameObject.AddComponent<GltfAsset>();
        m_GltfAsset.OnLoadingPercentage += GltfAsset_OnLoadingPercentage;
        m_GltfAsset.OnLoadBufferPercentage += GltfAsset_OnLoadBufferPercentage;
        m_GltfAsset.OnAnimationCurvePercentage += GltfAsset_OnAnimationCurvePercentage;
        // The GltfAsset is added through code and loaded explicitly on the next line, so its own
        // startup load is switched off.
        m_GltfAsset.LoadOnStartup = false;
        bool success = await m_GltfAsset.Load(url, deferAgent: deferAgent);
        // loadingEnd fires whether or not the load succeeded; positioning and the completion
        // callback happen only on success.
        loadingEnd?.Invoke(success);
        if (success)
        {
            GLTFast_onLoadComplete(m_GltfAsset);
        }
    }

    IEnumerator CoroutineAsyncThread(string url, IDeferAgent deferAgent, Action<bool> callback)
    {
        yield return Task.Run(() => m_GltfAsset.Load(url, deferAgent: deferAgent)).AsIEnumerator();
        callback(true);
    }


    void GLTFast_onLoadComplete(GltfAssetBase asset)
    {
        // Three ratios are computed, one per axis, from the target size of 2 divided by the bounds
        // extent; for extents (1, 0.5, 2) they are 2, 4 and 1, giving min 1. If every extent is
        // zero, every ratio is infinite and the block is skipped.
        var bounds = CalculateLocalBounds(asset.transform);
        var maxBoundsSize = 2f;
        var min = Mathf.Min(maxBoundsSize / bounds.extents.x, maxBoundsSize / bounds.extents.y, maxBoundsSize / bounds.extents.z);
        if (!float.IsNaN(min) && !float.IsInfinity(min))
        {
            asset.transform.localScale = Vector3.one;
            var pos = bounds.center;
            pos.x += bounds.extents.x * variantDistance;
            // The bounds centre is negated and multiplied by min, so the model is placed at the
            // opposite of its scaled centre.
            pos *= -min;
            asset.transform.position = pos;
        }

        LoadCompleted(asset.gameObject);
    }

    /// <summary>
    /// The rotation is zeroed while renderer bounds are gathered, so they are axis-aligned relative
    /// to the object, and is restored before returning. The bounds start as a zero-size box at the
    /// transform's position, so that point is always inside them. The centre is returned relative
    /// to that position.
    /// </summary>
    static Bounds CalculateLocalBounds(Transform transform)
    {
        Quaternion currentRotation = transform.rotation;
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>())
        {
            bounds.Encapsulate(renderer.bounds);
        }
        Vector3 localCenter = bounds.center - transform.position;
        bounds.center = localCenter;
        transform.rotation = currentRotation;
        return bounds;
    }

    /// <summary>
    /// Clearing the coroutine makes a load that is still in progress end in Unload rather than in
    /// the callback.
    /// </summary>
    public void Stop()
    {
        coroutine = null;
        LoadGLTFStatus = LoadGLTFStatus.None;
    }
    public void LoadCompleted(GameObject asset)
    {
        if (coroutine == null || coroutine.Status == CoroutineStatus.Removed)
        {
            Unload(asset, true);
            return;
        }

        OnLoadCompleted?.Invoke(asset);

        Destroy(gameObject);
    }

    /// <summary>
    /// Destroys both temporary objects and the given asset, and also this loader's GameObject when
    /// autoDestory is true.
    /// </summary>
    protected void Unload(GameObject asset, bool autoDestory)
    {
        if (m_UnityGLTFLoaderGameObject != null) Destroy(m_UnityGLTFLoaderGameObject);
        if (m_GLTFastGameObject != null) Destroy(m_GLTFastGameObject);
        Destroy(asset);
        if (autoDestory) Destroy(gameObject);
    }

    void GltfAsset_OnLoadingPercentage(float percentage)
    {
        OnLoadingPercentage?.Invoke(percentage);
    }
    void GltfAsset_OnLoadBufferPercentage(float percentage)
    {
        OnLoadBufferPercentage?.Invoke(percentage);
    }
    void GltfAsset_OnAnimationCurvePercentage(float percentage)
    {
        OnAnimationCurvePercentage?.Invoke(percentage);
    }
}

public enum LoadGLTFStatus
{
    None,
    Loading,
    Loaded,
    Error,
}
