using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using System;
using System.IO;
using LorlaRo.Common;
using System.Linq;

/// <summary>
/// Singleton that keeps one loaded copy of each bundle by name and hands it to every asker. A
/// bundle sits in at most one of three lists: loading, loaded or dying.
/// </summary>
public class AssetBundlesManager : MonoBehaviour
{
    public static AssetBundlesManager main;
    
    
    /// <summary>
    /// Passed as the version to the cached stream request, so raising it makes previously cached
    /// downloads stale.
    /// </summary>
    [Header("Stream")] [SerializeField] protected uint _version = 1;

    [Header("Mode")] 
    [SerializeField] protected AssetBundlesLoadMode _mode;

    [Header("File")] 
    [SerializeField] protected bool _suddenly;
    
    /// <summary>
    /// Also read in Awake: when false, the Unity cache is cleared at startup.
    /// </summary>
    [SerializeField] protected bool _useCache;
    
    [Header("AssetBundlesLoaded")] 
    [SerializeField] protected List<AssetBundleHelpers.AssetBundleLoaded> _assetBundlesLoaded =
        new List<AssetBundleHelpers.AssetBundleLoaded>();

    [Header("AssetBundlesLoading")] 
    [SerializeField] protected List<AssetBundleHelpers.AssetBundleOnLoading> _assetBundlesOnLoading =
        new List<AssetBundleHelpers.AssetBundleOnLoading>();

    [Header("AssetBundlesDying")] 
    [SerializeField] protected List<AssetBundleHelpers.AssetBundleOnLoading> _assetBundlesDying =
        new List<AssetBundleHelpers.AssetBundleOnLoading>();

    public AssetBundlesLoadMode Mode
    {
        get { return _mode; }
        set { _mode = value; }
    }
    protected bool Suddenly => _suddenly;
    protected uint Version => _version;
    protected bool UseCache => _useCache;
    
    /// <summary>
    /// The copies let callers remove entries from the real lists while iterating.
    /// </summary>
    protected List<AssetBundleHelpers.AssetBundleLoaded>
        AssetBundlesLoadedCopy =>
        new List<AssetBundleHelpers.AssetBundleLoaded>(_assetBundlesLoaded);

    protected List<AssetBundleHelpers.AssetBundleOnLoading>
        AssetBundlesOnLoadingCopy =>
        new List<AssetBundleHelpers.AssetBundleOnLoading>(_assetBundlesOnLoading);

    protected List<AssetBundleHelpers.AssetBundleOnLoading>
        AssetBundlesDyingCopy =>
        new List<AssetBundleHelpers.AssetBundleOnLoading>(_assetBundlesDying);


    #region AssetBundlesControl_Methods

    /// <summary>
    /// This Method Return a AssetBundleLoaded if exist.
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    protected AssetBundleHelpers.AssetBundleLoaded GetAssetBundleLoaded(string assetBundleName)
    {
        foreach (var assetBundleLoaded in _assetBundlesLoaded)
        {
            if (assetBundleLoaded.Name == assetBundleName)
            {
                return assetBundleLoaded;
            }
        }
        return null;
    }

    /// <summary>
    /// This Method Return true if the assetBundleLoaded is Alive.
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    protected bool IsBundleLoaded(string assetBundleName)
    {
        foreach (var assetBundleLoaded in _assetBundlesLoaded)
        {
            if (assetBundleLoaded.Name == assetBundleName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This Method Add a New AssetBundleLoaded in the list of assetBundlesLoaded.
    /// </summary>
    /// <param name="assetBundleOnLoading"></param>
    /// <returns></returns>
    protected void AddNewAssetBundleLoadedAndSetToAskers(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading, AssetBundle assetBundle)
    {
        // A wrapper is built even when the bundle is null, so waiting askers are still answered on
        // a failed load.
        var loadedBundle = new AssetBundleHelpers.AssetBundleLoaded(assetBundleOnLoading, assetBundle);

        if (loadedBundle.Status != LiveStatus.Dead)
        {
            // Only a real bundle is registered as loaded; a failed load is not remembered, so the
            // next ask starts a fresh load.
            if (assetBundle != null)
                _assetBundlesLoaded.Add(loadedBundle);
            
            loadedBundle.SetAssetBundleToAllAskers();
        }
    }

    /// <summary>
    /// This Method Remove a AssetBundle removing it's reference
    /// To the list of assets bundles loaded
    /// </summary>
    public void RemoveAssetBundleLoaded(AssetBundleHelpers.AssetBundleLoaded assetBundleLoaded, bool unloadAllLoadedObjects = false)
    {
        // Guards against double unloads; membership is checked by name, but removal is by
        // reference.
        if (IsBundleLoaded(assetBundleLoaded.Name))
        {
            assetBundleLoaded.UnloadAssetBundle(unloadAllLoadedObjects);
            _assetBundlesLoaded.Remove(assetBundleLoaded);
        }
    }

    /// <summary>
    /// This Method Kill all AssetBundleLoaded instances in the list of assetBundlesLoaded.
    /// </summary>
    protected void RemoveAllAssetBundleLoaded(bool unloadAllLoadedObjects)
    {
        foreach (var assetBundleLoaded in AssetBundlesLoadedCopy)
        {
            RemoveAssetBundleLoaded(assetBundleLoaded, unloadAllLoadedObjects);
        }
    }

    /// <summary>
    /// This Method Add a new asker reference to the AssetBundleLoaded.
    /// </summary>
    /// <param name="assetBundleAsker"></param>
    /// <returns></returns>
    protected void AddAssetBundleAskerReference(AssetBundleHelpers.AssetBundleAsker assetBundleAsker, bool setSuddenlyAssetToAsker)
    {
        // Precondition: the bundle must already be loaded, or the lookup returns null and the call
        // throws.
        GetAssetBundleLoaded(assetBundleAsker.Name).AddAssetBundleAskerReference(assetBundleAsker, setSuddenlyAssetToAsker);
    }

    /// <summary>
    /// This Method Remove a reference from an Asset Bundle Asker.
    /// </summary>
    /// <param name="assetBundleAsker"></param>
    protected void RemoveAssetBundleAskerReference(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        // Precondition: the bundle must be loaded, as in AddAssetBundleAskerReference.
        GetAssetBundleLoaded(assetBundleAsker.Name).RemoveAssetBundleAskerReference(assetBundleAsker);
    }
    #endregion
    
    #region AssetBundlesOnLoadingControl_Methods

    /// <summary>
    /// This Method Return a AssetBundleOnLoading if exist.
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    protected AssetBundleHelpers.AssetBundleOnLoading GetAssetBundleOnLoading(string assetBundleName)
    {
        foreach (var assetBundleOnLoading in _assetBundlesOnLoading)
        {
            if (assetBundleOnLoading.Name == assetBundleName)
            {
                return assetBundleOnLoading;
            }
        }
        return null;
    }

    /// <summary>
    /// This Method Return True if the assetBundleOnLoading exist.
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    protected bool IsBundleLoading(string assetBundleName)
    {
        foreach (var assetBundleOnLoading in _assetBundlesOnLoading)
        {
            if (assetBundleOnLoading.Name == assetBundleName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This Method Add a New AssetBundleOnLoading in the list of assetBundlesOnLoading.
    /// </summary>
    /// <param name="asker"></param>
    /// <returns></returns>
    protected void AddNewLoadingAssetBundle(AssetBundleHelpers.AssetBundleAsker asker)
    {
        // A loading entry whose status is already Dead at construction is dropped, so nothing
        // tracks it.
        var bundleOnLoading = new AssetBundleHelpers.AssetBundleOnLoading(asker, Mode);
        
        if (bundleOnLoading.Status != LiveStatus.Dead)
            _assetBundlesOnLoading.Add(bundleOnLoading);
    }

    /// <summary>
    /// This Method Remove a AssetBundleLoaded removing it's reference
    /// To the list of assets bundles loaded
    /// </summary>
    public void RemoveLoadingAssetBundle(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading)
    {
        if (IsBundleLoading(assetBundleOnLoading.Name))
        {
            // Removed from the list before Kill, and Kill is skipped for an entry already marked
            // Dead.
            _assetBundlesOnLoading.Remove(assetBundleOnLoading);

            if (assetBundleOnLoading.Status != LiveStatus.Dead)
                assetBundleOnLoading.Kill(false);
        }
    }

    /// <summary>
    /// This Method Kill all AssetBundleOnLoading instances in the list of assetBundlesOnLoading.
    /// </summary>
    protected void RemoveAllLoadingAssetBundle()
    {
        foreach (var assetBundleOnLoading in AssetBundlesOnLoadingCopy)
        {
            RemoveLoadingAssetBundle(assetBundleOnLoading);
        }
    }

    /// <summary>
    /// This Method Add a new asker to the waiting list of a AssetBundleOnLoading.
    /// </summary>
    /// <param name="assetBundleAsker"></param>
    /// <returns></returns>
    protected void AddWaitingAssetBundleAsker(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        // Precondition: a loading entry with this name must exist, or this throws.
        GetAssetBundleOnLoading(assetBundleAsker.Name).AddWaitingAssetBundleAsker(assetBundleAsker);
    }

    /// <summary>
    /// This Method Remove a AssetBundleAsker From the waiting list from AssetBundleOnLoading.
    /// </summary>
    /// <param name="assetBundleAsker"></param>
    /// <returns></returns>
    protected void RemoveWaitingAssetBundleAsker(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        GetAssetBundleOnLoading(assetBundleAsker.Name).RemoveWaitingAssetBundleAsker(assetBundleAsker);
    }
    
    #endregion

    #region AssetBundlesDyingControl_Methods

    /// <summary>
    /// This Method Return True if the assetBundleOnLoading is in the list of abobDying.
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    protected bool IsBundleDying(string assetBundleName)
    {
        foreach (var assetBundleOnDying in _assetBundlesDying)
        {
            if (assetBundleOnDying.Name == assetBundleName)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// This Method Add a New AssetBundleOnLoading in the list of assetBundlesDying.
    /// </summary>
    /// <param name="assetBundleOnLoading"></param>
    /// <returns></returns>
    public void AddToAssetBundlesDying(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading)
    {
        // Dying entries are kept only in File mode; in other modes this call does nothing.
        if (Mode == AssetBundlesLoadMode.File)
        {
            if (assetBundleOnLoading.Status != LiveStatus.Dead)
            {
                Debug.LogError("AssetBundleOnLoading Not Dead");
            }
            // The entry is added even when it is not Dead; the error is only logged.
            _assetBundlesDying.Add(assetBundleOnLoading);
            Debug.Log("An Asset Bundle On Loading Dying");
        }
    }

    /// <summary>
    /// This Method Remove a AssetBundleOnLoading from List to AssetBundleOnDying.
    /// </summary>
    public void RemoveFromAssetBundlesDying(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading)
    {
        if (_assetBundlesDying.Contains(assetBundleOnLoading))
        {
            _assetBundlesDying.Remove(assetBundleOnLoading);
        }
    }

    /// <summary>
    /// This Method Setter the Value of a AssetBundleOnLoading that it's in AssetBundlesDying List.
    /// </summary>
    /// <param name="assetBundleAsker"></param>
    public void Exhume(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        // Iterates a copy because matching entries are removed from the live list inside the loop.
        foreach (var assetBundleOnDying in AssetBundlesDyingCopy)
        {
            if (assetBundleOnDying.Name == assetBundleAsker.Name)
            {
                _assetBundlesDying.Remove(assetBundleOnDying);
                assetBundleOnDying.Exhume(assetBundleAsker);
                // The revived entry goes back to the loading list, so later asks for the name wait
                // on it.
                _assetBundlesOnLoading.Add(assetBundleOnDying);
                Debug.Log("Exhumed");
            }
        }
    }
    #endregion

    protected void Awake()
    {
        if (main == null)
        {
            main = this;
            // Detaching to the root is required because DontDestroyOnLoad applies only to root
            // objects.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            // A later duplicate destroys itself and returns before touching the cache.
            Destroy(gameObject);
            return;
        }

        if (!UseCache)
        {
            Caching.ClearCache();
        }
    }

    protected void StopAndUnloadAll(bool unloadAllLoadedObjects)
    {
        // Loading entries are stopped before loaded bundles are unloaded, so no loader can
        // register a bundle after the loaded list is emptied.
        RemoveAllLoadingAssetBundle();

        RemoveAllAssetBundleLoaded(unloadAllLoadedObjects);
    }

    /// <summary>
    /// Metodo para chamar um asset bundle.
    /// </summary>
    /// <param name="assetBundleAsker"></param>
    public void AskForAnAssetBundle(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        // Lookup order: loaded, then loading, then dying, and only then start a new load. A name
        // can be both loaded and loading, so the asker is taken off the waiting list before it
        // receives the loaded bundle.
        if (IsBundleLoaded(assetBundleAsker.Name))
        {
            if (IsBundleLoading(assetBundleAsker.Name))
            {
                RemoveWaitingAssetBundleAsker(assetBundleAsker);
            }
            
            AddAssetBundleAskerReference(assetBundleAsker, true);
            return;
        }

        if (IsBundleLoading(assetBundleAsker.Name))
        {
            AddWaitingAssetBundleAsker(assetBundleAsker);
            return;
        }

        if (IsBundleDying(assetBundleAsker.Name))
        {
            Exhume(assetBundleAsker);
            return;
        }

        // Always true at this point, since a loading name returned earlier.
        if (!IsBundleLoading(assetBundleAsker.Name))
        {
            AddNewLoadingAssetBundle(assetBundleAsker);
        }
    }

    /// <summary>
    /// Metodo utilizado pelo Asset Bundle Asker para avisar o Asset Bundles Manager 
    /// que ele perseguiu a sua propria morte e a partir desse momento o Manager 
    /// nao precisa manter ele no loading. ele ou pode pegar ele do AssetBundlesLoaded
    /// ou Remover dele de AssetBundlesOnLoading.
    /// </summary>
    public void NotifyAssetBundlesDisuse(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        if (IsBundleLoading(assetBundleAsker.Name))
        {
            RemoveWaitingAssetBundleAsker(assetBundleAsker);
        }

        if (IsBundleLoaded(assetBundleAsker.Name))
        {
            RemoveAssetBundleAskerReference(assetBundleAsker);
        }

        
    }

    /// <summary>
    /// Metodo para avaliar o progresso de um ou mais asset bundles.
    /// </summary>
    /// <returns></returns>
    public float GetBundlesLoadingProgress(AssetBundleHelpers.AssetBundleAsker assetBundleAsker)
    {
        // Returns 0 once the bundle has finished loading, as well as for an unknown name.
        var bundleOnLoading = GetAssetBundleOnLoading(assetBundleAsker.Name);
        
        if (bundleOnLoading != null)
        {
            return bundleOnLoading.Progress;
        }

        return 0;
    }

    public void StartLoadingAssetBundle(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading)
    {
        if (Mode == AssetBundlesLoadMode.File)
        {
            Debug.Log("assetBundleOnLoading" + assetBundleOnLoading.Name + "  Suddenly " + Suddenly);
            // The callback stores the running coroutine on the entry, which the stream path passes
            // on as the parent of its nested request.
            main.StartNestableCoroutine(
                LoadAssetBundleFromFile(assetBundleOnLoading, Suddenly), value =>
                {
                    assetBundleOnLoading.LoadingCoroutine = value;
                });
        }
        else if (Mode == AssetBundlesLoadMode.Stream)
        {
            main.StartNestableCoroutine(
                LoadStreamAssetBundle(assetBundleOnLoading, UseCache), value =>
                {
                    assetBundleOnLoading.LoadingCoroutine = value;
                });
        }
    }

    /// <summary>
    /// Metodo utilizado para carregar o asset bundles caso o modo que esteja selecionado seja File.
    /// </summary>
    /// <param name="assetBundleOnLoading"></param>
    /// <param name="suddenly"></param>
    /// <returns></returns>
    public IEnumerator LoadAssetBundleFromFile(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading, bool suddenly)
    {
        Debug.Log("CARLO " + assetBundleOnLoading.Name);
        // Example: a bundle named "ui" resolves to persistentDataPath/AssetBundles/ui.unity3d.
        var cacheableFilePath = InternalDir.Bundle.Path + "/" + assetBundleOnLoading.Name + ".unity3d";

        AssetBundle assetBundle = null;
        if (File.Exists(cacheableFilePath))
        {
            if (suddenly)
            {
                try
                {
                    assetBundle = AssetBundle.LoadFromFile(cacheableFilePath);
                }
                catch (Exception exception)
                {
                    Debug.Log("LoadFromFile = null" + exception.Message);
                    assetBundle = null;
                }

            }
            else
            {
                var assetBundleRequest = AssetBundle.LoadFromFileAsync(cacheableFilePath);
                // The async request is stored so that Progress can report it while this coroutine
                // yields.
                assetBundleOnLoading.SetAsyncOperationReference(assetBundleRequest);
                yield return assetBundleRequest;

                if (assetBundleRequest.assetBundle != null)
                {
                    assetBundle = assetBundleRequest.assetBundle;
                }
                else
                {
                    Debug.Log("Asset Bundle = null");

                    assetBundle = null;
                }
            }
        }
        else
        {
            Debug.Log("AssetBundle Does Not Exixt");
            assetBundle = null;
        }

        // An entry killed during the wait gets no loaded record and its askers are not served.
        if (assetBundleOnLoading.Status != LiveStatus.Dead)
        {
            AddNewAssetBundleLoadedAndSetToAskers(assetBundleOnLoading, assetBundle);
        }
        else if (assetBundle != null)
        {
            assetBundle.Unload(false);
        }

        if (Mode == AssetBundlesLoadMode.File)
        {
            // Runs whether or not the load succeeded, so a completed entry never stays in the
            // dying list.
            RemoveFromAssetBundlesDying(assetBundleOnLoading);
        }

        yield return null;
    }

    /// <summary>
    /// Metodo utilizado para carregar o asset bundles caso o modo que esteja selecionado seja Stream.
    /// </summary>
    /// <param name="assetBundleOnLoading"></param>
    /// <param name="useCache"></param>
    /// <returns></returns>
    public IEnumerator LoadStreamAssetBundle(AssetBundleHelpers.AssetBundleOnLoading assetBundleOnLoading, bool useCache)
    {
        string assetUrl;
        if (assetBundleOnLoading.Name.StartsWith("https:") || assetBundleOnLoading.Name.StartsWith("http:"))
        {
            assetUrl = assetBundleOnLoading.Name;
        }
        else
        {
            assetUrl = InternalDir.Bundle.Url + "/" + assetBundleOnLoading.Name + ".unity3d";
        }

        AssetBundle assetBundle = null;

        var uwrH = new UWRBundlesHelper();
        YieldInstruction yi;
        if (useCache)
        {
            yi = this.StartUWRNestedCoroutine(
                uwrH,
                uwrH.WaitForRequest(assetUrl, Version),
                assetBundleOnLoading.LoadingCoroutine);
        }
        else
        {
            yi = this.StartUWRNestedCoroutine(
                uwrH,
                uwrH.WaitForRequestGet(assetUrl, WebCommunicationHandlerType.None, null, false),
                assetBundleOnLoading.LoadingCoroutine);
        }

        // Read after the request has been started, so the helper's operation is already set.
        assetBundleOnLoading.SetAsyncOperationReference(uwrH.AsyncOperation);

        yield return yi;

        if (uwrH.IsRequestNotNull)
        {
            try
            {
                assetBundle = DownloadHandlerAssetBundle.GetContent(uwrH.Request);

                if (assetBundle == null)
                {
                    Debug.Log("DownloadHandlerAssetBundle Error");
                }
            }
            catch (Exception exception)
            {
                Debug.Log(exception.Message);
                assetBundle = null;
            }
        }
        else
        {
            Debug.Log("UWRBundlesHelper Error");
            assetBundle = null;
        }

        // Unlike the file path, this does not check for Dead, so the constructor's status check
        // decides.
        AddNewAssetBundleLoadedAndSetToAskers(assetBundleOnLoading, assetBundle);

        yield return null;
    }
}
