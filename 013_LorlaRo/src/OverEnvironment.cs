/*
 * Root of a loaded environment: it keeps its content aligned with the shared environment space and
 * exposes spawn points and overlay canvases. Awake hides the content under all. Initialize stores
 * the EnvironmentData, hooks the environment-space move events, collects overlay canvases, shows
 * the content and snaps it into place, with Status going from Initializing to Initialized. Start
 * reads the data set by Initialize and destroys the environment through Dismiss when the manager
 * is not connected. Dismiss unhooks the move events before destroying the GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorlaRo;

public class OverEnvironment : MonoBehaviour
{
    /// <summary>
    /// The empty delegate lets the Status setter invoke the event without a null check.
    /// </summary>
    public event Action<EnvironmentStatus> EnvStatusChanged = delegate { };

    [HeaderAttribute("Status")]
    [SerializeField]
    protected EnvironmentStatus _status;

    [HeaderAttribute("Canvas")]
    public List<Canvas> screenCanvases = new List<Canvas>();

    [HeaderAttribute("SpawnPoints")]
    public List<EnvSpawnPoint> spawnPoints = new List<EnvSpawnPoint>();
    /// <summary>
    /// The teleporter matches console points against the current user's id; spawnPoints feeds
    /// random spawns.
    /// </summary>
    public List<EnvSpawnPoint> consoleSpawnPoints = new List<EnvSpawnPoint>();

    public EnvironmentStatus Status
    {
        get => _status;
        // Each assignment raises EnvStatusChanged, even when the value is unchanged.
        set
        {
            _status = value;
            EnvStatusChanged(_status);
        }
    }

    protected EnvironmentData selderexLiveEnvironmentData;
    public EnvironmentData SelderexLiveEnvironmentData { get => selderexLiveEnvironmentData; }

    [HeaderAttribute("SelderexLiveEventEnvironment")]
    public AudioSourceBehaviour audioSourceBehaviour;
    public AssetBundleHelpers.AssetBundleAsker thisAssetBundleAsker;

    public string prefabEventId;
    public Transform center;
    public GameObject all;

    [HeaderAttribute("Scene")]
    public bool isAScene;
    public string sceneName;

    [HeaderAttribute("GenericShadowPlane")]
    public Renderer genericShadowPlaneRender;
    public Material shadowPlainMaterial;
    public Material noShadowPlainMaterial;

    private void Awake()
    {
        // The content stays hidden until Initialize reactivates it.
        all.SetActive(false);
    }




    /// <summary>
    /// The coroutine signature allows the early yield break; the method has no yield return, so it
    /// finishes in a single step.
    /// </summary>
    protected IEnumerator Start()
    {
        if (EnvironmentManager.main != null)
        {
            // An environment started while the manager is disconnected removes itself immediately.
            if (EnvironmentManager.main.Status == EventEnvironmentManagerStatus.NotConnected)
            {
                Dismiss();
                yield break;
            }
        }
        else
        {
            Debug.LogError("EnvManager null");
        }


        if (selderexLiveEnvironmentData.selderexLiveEnvironmentType == EnvironmentType.BuilderFile)
        {
            // Builder-file content is turned 180 degrees around the vertical axis relative to this
            // object.
            all.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
    }

    protected void OnDestroy()
    {
    }

    public void Initialize(EnvironmentData selderexLiveEnvironmentData)
    {
        Status = EnvironmentStatus.Initializing;

        this.selderexLiveEnvironmentData = selderexLiveEnvironmentData;

        // Removing before adding stops handlers from being registered twice when Initialize is
        // called again.
        EnvironmentManager.main.environmentSpace.EnvironmentWillMove -= OnEnvironmentWillMove;
        EnvironmentManager.main.environmentSpace.EnvironmentMoving -= OnEnvironmentMoving;
        EnvironmentManager.main.environmentSpace.EnvironmentMoved -= OnEnvironmentMoved;

        EnvironmentManager.main.environmentSpace.EnvironmentWillMove += OnEnvironmentWillMove;
        EnvironmentManager.main.environmentSpace.EnvironmentMoving += OnEnvironmentMoving;
        EnvironmentManager.main.environmentSpace.EnvironmentMoved += OnEnvironmentMoved;

        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        screenCanvases.Clear();

        Canvas[] canvases = GetComponentsInChildren<Canvas>(true);

        foreach (var item in canvases)
        {
            // Only ScreenSpaceOverlay canvases are collected; world-space and camera-space
            // canvases are left out.
            if (item.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                screenCanvases.Add(item);
            }
        }

        if (all != null)
        {
            all.SetActive(true);
        }

        // Called directly so the content takes the environment space's current pose without
        // waiting for a move event.
        OnEnvironmentMoving();

        if (isAScene)
        {
            Debug.LogError("NEMO OK - TROVA SOOLUZIONE PER PIANO SKYBOX ANCHE DA BUILDER!! - Piano no shadow se c'è skybox ");
        }

        Status = EnvironmentStatus.Initialized;
    }

    /// <summary>
    /// Unhooks only while the manager and its environment space still exist, then destroys the
    /// whole GameObject.
    /// </summary>
    public void Dismiss()
    {
        // possibile che la scena venga chiusa e envManager non esista più
        if (EnvironmentManager.main != null && EnvironmentManager.main.environmentSpace != null)
        {
            EnvironmentManager.main.environmentSpace.EnvironmentWillMove -= OnEnvironmentWillMove;
            EnvironmentManager.main.environmentSpace.EnvironmentMoving -= OnEnvironmentMoving;
            EnvironmentManager.main.environmentSpace.EnvironmentMoved -= OnEnvironmentMoved;
        }

        Destroy(gameObject);
    }

    protected void OnEnvironmentWillMove()
    {
    }

    /// <summary>
    /// Copies the environment space's world pose, then zeroes the Y of all's local position. For
    /// example, (1, 2.5, -3) becomes (1, 0, -3), which keeps the content on this object's
    /// horizontal plane.
    /// </summary>
    protected void OnEnvironmentMoving()
    {
        transform.position = EnvironmentManager.main.environmentSpace.transform.position;
        transform.rotation = EnvironmentManager.main.environmentSpace.transform.rotation;

        if (all != null)
        {
            Vector3 localPosition = all.transform.localPosition;
            localPosition.Scale(new Vector3(1, 0, 1));
            all.transform.localPosition = localPosition;
        }
    }

    protected void OnEnvironmentMoved()
    {
    }






    /// <summary>
    /// Hides the shadow plane renderer if one is assigned; its materials are not changed.
    /// </summary>
    public void DisableMainPlaneRendering()
    {
        if (genericShadowPlaneRender != null)
        {
            genericShadowPlaneRender.enabled = false;
        }
    }
}
