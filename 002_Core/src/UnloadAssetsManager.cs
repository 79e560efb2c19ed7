using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Frees what a scene change leaves behind: unused assets (one unload at a time; a request made
/// while one runs is served by one more pass) and the temporary textures written under
/// InternalDir.GLB_TempTextures. The first instance becomes main and survives scene loads.
/// </summary>
public class UnloadAssetsManager : MonoBehaviour
{
    public static UnloadAssetsManager main;

    [Header("UnloadAssetsManager")]
    [SerializeField]
    protected UnloadUnusedAssetsStatus _unloadUnusedAssetsStatus = UnloadUnusedAssetsStatus.Stoped;

    /// <summary>
    /// Unloading while a pass runs, Waiting when another pass is queued, Stoped when all is done.
    /// </summary>
    public UnloadUnusedAssetsStatus UnloadUnusedAssetsStatus
    {
        get { return _unloadUnusedAssetsStatus; }
    }

    protected void Awake()
    {
        if (main == null)
        {
            main = this;
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
    }

    public void UnloadUnusedAssets()
    {
        if (_unloadUnusedAssetsStatus == UnloadUnusedAssetsStatus.Stoped)
        {
            StartCoroutine(UnloadCoroutine());
        }
        else
        {
            _unloadUnusedAssetsStatus = UnloadUnusedAssetsStatus.Waiting;
        }
    }

    protected IEnumerator UnloadCoroutine()
    {
        do
        {
            _unloadUnusedAssetsStatus = UnloadUnusedAssetsStatus.Unloading;
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        while (_unloadUnusedAssetsStatus == UnloadUnusedAssetsStatus.Waiting);

        _unloadUnusedAssetsStatus = UnloadUnusedAssetsStatus.Stoped;
    }

    /// <summary>
    /// Deletes the temporary texture files, keeping the folder.
    /// </summary>
    public void RemoveAllTempTexture()
    {
        string path = InternalDir.GLB_TempTextures.Path;
        foreach (string file in Directory.GetFiles(path))
        {
            File.Delete(file);
        }
        foreach (string dir in Directory.GetDirectories(path))
        {
            Directory.Delete(dir, true);
        }
    }
}
